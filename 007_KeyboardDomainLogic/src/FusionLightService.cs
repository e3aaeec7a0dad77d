/*
 * Keeps the last known lighting settings for the keyboard, light bar, strip, logo and peripherals
 * in static fields, and sends them to FusionController.myIteKeyBoard, or reads them from
 * FusionController.myIoneKeyBoard. The "_100" setters turn 0-100 UI values into device values,
 * cache them in these fields, then send them. The Get...Effect readers ask the device for its
 * state, wait 500 ms, then copy bytes 3 to 7 of the reply buffer into the same fields, and the
 * small getters turn them back into UI values. Many device calls run only when myChipSet is Ite,
 * but the plain pass-through methods call myIteKeyBoard without that check.
 */
using System;
using KeyboardModel;

namespace KeyboardDomainLogic
{
    public static partial class FusionLightService
    {

        /// <summary>
        /// Filled only by GetLightEffectZoneRgbVH, from reply byte 3, as a plain number rather than
        /// an enum.
        /// </summary>
        public static int myLightTypeZoneRgbVH = 1;
        /// <summary>
        /// Filled only by GetLightEffectZoneRgbVH, from reply byte 6.
        /// </summary>
        public static int myColorVH = 1;
        /// <summary>
        /// Keyboard colour sent by every keyboard SetLightEffect call in this class; set by
        /// UpdateLightColor, SetLightEffect_100 and the device readers.
        /// </summary>
        public static FusionLightColor myColor = FusionLightColor.Orange;
        public static FusionLightColor myLightbarColor = FusionLightColor.Orange;
        public static FusionLightEffect myLightType = FusionLightEffect.Static;
        public static FusionLightEffectZoneRgb myLightTypeZoneRgb = FusionLightEffectZoneRgb.Static;
        public static FusionLightEffectZoneRgb myLightbarTypeZoneRgb = FusionLightEffectZoneRgb.Static;
        public static FusionLightbarEffect myLightbarType = FusionLightbarEffect.Static;
        public static FusionLightbarPeripheralsEffect myLightbarTypePeripherals = FusionLightbarPeripheralsEffect.Static;
        public static FusionLightbarEffect myStripType = FusionLightbarEffect.Static;
        public static FusionLightColor myStripColor = FusionLightColor.Orange;
        /// <summary>
        /// Strip direction, set only by SetLightEffect_Strip_100; the strip reader writes into the
        /// light bar fields instead.
        /// </summary>
        public static byte myStripDirection = 3;
        /// <summary>
        /// Holds the device value, which is half the UI value: a UI value of 0-100 is stored as
        /// 0-50, and GetFusionBrightness doubles it back.
        /// </summary>
        private static byte myBrightness = 50;
        /// <summary>
        /// Holds the device speed, where lower is faster: 1 to 11 from the UI setters, or whatever
        /// byte 4 of a device reply held.
        /// </summary>
        private static byte mySpeed = 5;
        /// <summary>
        /// Set only by the named values in UpdateLightDirection. The effect calls in this class
        /// send myIteDirection, not this field.
        /// </summary>
        public static byte myDirection = 3;
        public static FusionLightEffectZoneRgb myLightTypeZoneRgbLogo = FusionLightEffectZoneRgb.Static;
        private static byte myBrightnessLogo = 50;
        private static byte mySpeedLogo = 5;
        public static FusionLightColor myColorLogo = FusionLightColor.Orange;
        /// <summary>
        /// Logo direction byte, written by both logo setters and by GetLogoEffectZoneRgb.
        /// </summary>
        public static byte myIteDirectionLogo = 1;
        /// <summary>
        /// Shared by the light bar, strip and peripherals paths, so a strip setter also changes
        /// what GetLightbarBrightness reports.
        /// </summary>
        private static byte myLightbarBrightness = 50;
        private static byte myLightbarSpeed = 5;
        private static byte myLightbarDirection = 3;

        /// <summary>
        /// Direction byte sent with every keyboard effect call. It is set by numeric strings in
        /// UpdateLightDirection, by SetLightEffect_100 and by the device readers.
        /// </summary>
        public static byte myIteDirection = 1;
        /// <summary>
        /// Filled only on the Ione chipset path of GetLightEffect, from byte 10 of the profile
        /// info.
        /// </summary>
        public static IoneLightType myIoneLightType = IoneLightType.Neon;
        public static byte myRed = 0;
        public static byte myGreen = 0;
        public static byte myBlue = 0;
        public static byte myRed2 = 0;
        public static byte myGreen2 = 0;
        public static byte myBlue2 = 0;

        public static int myIoneBrightness = 100;
        public static int myIoneSpeed = 10;
        public static KeyboardModel.IoneDirection myIoneDirection = KeyboardModel.IoneDirection.Left;
        public static IoneMode myIoneMode = IoneMode.Single;
        /// <summary>
        /// Per-zone colours that SetZoneColorsGen2 picks by zone number: 3 for left, 4 for centre,
        /// any other for right.
        /// </summary>
        public static FusionLightColor myZoneLeft = FusionLightColor.Red;
        public static FusionLightColor myZoneCenter = FusionLightColor.Green;
        public static FusionLightColor myZoneRight = FusionLightColor.Blue;

        /// <summary>
        /// Matches case-insensitively after lowercasing, so "Wave" and "WAVE" both give Wave. A
        /// string outside the list falls through to the initial Static. A null argument throws at
        /// ToLower.
        /// </summary>
        public static FusionLightEffect ConvertTypeString(string myType)
        {
            FusionLightEffect effect = FusionLightEffect.Static;
            // Lowercasing here is what lets the comparisons below use lowercase literals only.
            myType = myType.ToLower();
            if (myType == "static")
            {
                effect = FusionLightEffect.Static;
            }
            else if (myType == "breathing")
            {
                effect = FusionLightEffect.Breathing;
            }
            else if (myType == "wave")
            {
                effect = FusionLightEffect.Wave;
            }
            else if (myType == "fadeonkeypress")
            {
                effect = FusionLightEffect.FadeOnKeyPress;
            }
            else if (myType == "marquee")
            {
                effect = FusionLightEffect.Marquee;
            }
            else if (myType == "ripple")
            {
                effect = FusionLightEffect.Ripple;
            }
            else if (myType == "flashonkeypress")
            {
                effect = FusionLightEffect.FlashOnKeyPress;
            }
            else if (myType == "neon")
            {
                effect = FusionLightEffect.Neon;
            }
            else if (myType == "rainbowmarquee")
            {
                effect = FusionLightEffect.RainbowMarquee;
            }
            else if (myType == "raindrop")
            {
                effect = FusionLightEffect.RainDrop;
            }
            else if (myType == "circlemarquee")
            {
                effect = FusionLightEffect.CircleMarquee;
            }
            else if (myType == "hedge")
            {
                effect = FusionLightEffect.Hedge;
            }
            else if (myType == "rotate")
            {
                effect = FusionLightEffect.Rotate;
            }
            else if (myType == "custom1")
            {
                effect = FusionLightEffect.Custom1;
            }
            else if (myType == "custom2")
            {
                effect = FusionLightEffect.Custom2;
            }
            else if (myType == "custom3")
            {
                effect = FusionLightEffect.Custom3;
            }
            else if (myType == "custom4")
            {
                effect = FusionLightEffect.Custom4;
            }
            else if (myType == "custom5")
            {
                effect = FusionLightEffect.Custom5;
            }
            return effect;
        }

        /// <summary>
        /// Casts the index straight to the enum with no range check, so the index must follow the
        /// enum's own numbering, not any list order.
        /// </summary>
        public static void UpdateLightType(int myIndex)
        {
            myLightType = (FusionLightEffect)myIndex;
      
        }

        /// <summary>
        /// Casts the index straight to the light bar enum with no range check, the same way
        /// UpdateLightType does for the keyboard.
        /// </summary>
        public static void UpdateLightBarType(int myIndex)
        {
            myLightbarType = (FusionLightbarEffect)myIndex;

        }

        /// <summary>
        /// Radio indices 1 to 7 pick fixed colours. Any other value leaves myColor as it was.
        /// </summary>
        public static void UpdateLightColor(int radioIndex) {
            switch (radioIndex)
            {
                case 1:
                    myColor = FusionLightColor.Red;
                    break;
                case 2:
                    myColor = FusionLightColor.Green;
                    break;
                case 3:
                    myColor = FusionLightColor.Yellow;
                    break;
                case 4:
                    myColor = FusionLightColor.Blue;
                    break;
                case 5:
                    myColor = FusionLightColor.Orange;
                    break;
                case 6:
                    myColor = FusionLightColor.Purple;
                    break;
                case 7:
                    myColor = FusionLightColor.White;
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Halves the UI value with integer division, so 75 is stored as 37.
        /// </summary>
        public static void UpdateLightBrightness(int newValue)
        {
            myBrightness = (byte)(newValue / 2);
        }

        /// <summary>
        /// Doubles the stored value, so a stored 37 reads back as 74: odd UI values come back one
        /// lower.
        /// </summary>
        public static int GetFusionBrightness()
        {
            return myBrightness * 2;
        }

        /// <summary>
        /// Doubles the stored light bar value the same way. The device readers store raw reply
        /// bytes here, so this assumes the device also uses the halved scale.
        /// </summary>
        public static int GetLightbarBrightness()
        {
            return myLightbarBrightness * 2;
        }

        /// <summary>
        /// Turns a 0-100 UI value, where higher is faster, into the device scale, where lower is
        /// faster, as SetLightEffect_100 does: 0-9 gives 11, 50-59 gives 6, and 100 gives 1.
        /// </summary>
        public static void UpdateLightSpeed(int newValue)
        {
            int ileByte = (newValue / 10);
            mySpeed = (byte)( (10 - ileByte) + 1 );
            // 10 - 11 + 1 gives zero only when newValue is 110 to 119; this clamps that case to
            // the fastest speed, 1.
            if (mySpeed == 0)
            {
                mySpeed = 1;
            }

           
        }
        
        /// <summary>
        /// Reverses UpdateLightSpeed: a stored 6 gives 50 and a stored 1 gives 100, so a UI value
        /// reads back rounded down to its step of ten.
        /// </summary>
        public static int GetFusionSpeed() 
        {
            return 10 * (11 - mySpeed);
        }

        /// <summary>
        /// Inverts the light bar speed scale (UI speed / 10, taken from 10, zero raised to 1). A
        /// stored 5 reads as 50 and a stored 10 as 0.
        /// </summary>
        public static int GetLightbarSpeed()
        {
            // A stored 1 comes from UI values 90 to 109, and the formula alone would report 90, so
            // this case reports 100 instead.
            if (myLightbarSpeed == 1)
            {
                return 100;
            }

            return 10 * (10 - myLightbarSpeed);
        }

        /// <summary>
        /// Named directions write myDirection: Left 3, Right 4, Up 1, Down 2, Clockwise 0,
        /// AntiClockwise 1, so Up and AntiClockwise give the same byte. Any other string is parsed
        /// as a number into myIteDirection, so "2" sets myIteDirection to 2.
        /// </summary>
        public static void UpdateLightDirection(string newValue)
        {
           
            // Each named match returns at once, so a named value never reaches the numeric parse
            // below and leaves myIteDirection unchanged.
            if (newValue == "Left")
            {
                myDirection = (byte)(3);
                return;
            }

            if (newValue == "Right")
            {
                myDirection = (byte)(4);
                return;
            }
            if (newValue == "Up")
            {
                myDirection = (byte)(1);
                return;
            }
            if (newValue == "Down")
            {
                myDirection = (byte)(2);
                return;
            }
            if (newValue == "Clockwise")
            {
                myDirection = (byte)(0);
                return;
            }
            if (newValue == "AntiClockwise")
            {
                myDirection = (byte)(1);
                return;
            }
            // Convert.ToInt32 returns 0 for a null string and throws on text that is not a number,
            // such as "Diagonal".
            try 
	        {	        
		        myIteDirection = (byte)Convert.ToInt32(newValue);
	        }
	        catch (Exception){
                // Any string that fails to parse resets the direction byte to 0 rather than
                // keeping the old value.
                myIteDirection = 0;
	        }
        }

        public static int GetLightType() {

            return (int)myLightType;
        }

        public static int GetLightbarType_Peripherals()
        {
            return (int)myLightbarTypePeripherals;
        }
        public static int GetLightTypeZoneRgb()
        {
            
            return (int)myLightTypeZoneRgb;

        }

        public static int GetLightbarType()
        {

            return (int)myLightbarType;
        }
        public static int GetLightbarTypeZoneRgb()
        {
            return (int)myLightbarTypeZoneRgb;

        }

        

        /// <summary>
        /// Passes the arguments to the device unchanged, with no scaling and no update of the
        /// cached light bar fields.
        /// </summary>
        public static void SetLightEffect_LightBar(
           byte type,
            byte speed,
            byte brightnessLevel,
            byte color,
            byte direction,
            byte synch
        ) {
            FusionController.myIteKeyBoard.SetLightEffect_LightBar( type,
             speed,
             brightnessLevel,
             color,
             direction,
             synch);
        }

        /// <summary>
        /// Speed maps as 10 - speed / 10, clamped to at least 1: 0 gives 10, 50 gives 5, 100 gives
        /// 1. This is one lower than the keyboard scale. Brightness 0-100 is halved, and above 100
        /// falls back to 50.
        /// </summary>
        public static void SetLightEffect_LightBar_100(
           byte type,
            byte speed,
            byte brightnessLevel,
            byte color,
            byte direction,
            byte synch
        )
        {
            byte newBrightnessLevel = 50;
            // A byte can never be below zero, so only values above 100 take the fallback of 50.
            if ((brightnessLevel > 100) || (brightnessLevel < 0))
            {
                newBrightnessLevel = 50;
            }
            else
            {
                newBrightnessLevel = (byte)(brightnessLevel / 2);
            }
            myLightbarBrightness = newBrightnessLevel;
            
            // Integer division drops the units, so speeds 50 to 59 all give 5.
            int ileByte = (speed / 10);
            byte newSpeed = (byte)(10 - ileByte);
            if (newSpeed == 0)
            {
                newSpeed = 1;
            }
            // Caches type, colour, direction and brightness for the light bar getters, but not
            // speed, which keeps its earlier value.
            myLightbarType = (FusionLightbarEffect)type;
            myLightbarColor = (FusionLightColor)color;
            myLightbarDirection = direction;
            FusionController.myIteKeyBoard.SetLightEffect_LightBar(type,
             newSpeed,
             newBrightnessLevel,
             color,
             direction,
             synch);
        }

        /// <summary>
        /// Uses the same brightness and speed conversion as the light bar setter, but sends through
        /// SetLightEffect_Strip.
        /// </summary>
        public static void SetLightEffect_Strip_100(
          byte type,
           byte speed,
           byte brightnessLevel,
           byte color,
           byte direction,
           byte synch
       )
        {
            byte newBrightnessLevel = 50;
            if ((brightnessLevel > 100) || (brightnessLevel < 0))
            {
                newBrightnessLevel = 50;
            }
            else
            {
                newBrightnessLevel = (byte)(brightnessLevel / 2);
            }
            // The converted brightness goes into the shared light bar brightness field, while
            // type, colour and direction go into the strip fields below.
            myLightbarBrightness = newBrightnessLevel;

            int ileByte = (speed / 10);
            byte newSpeed = (byte)(10 - ileByte);
            if (newSpeed == 0)
            {
                newSpeed = 1;
            }
            myStripType = (FusionLightbarEffect)type;
            myStripColor = (FusionLightColor)color;
            myStripDirection = direction;
            FusionController.myIteKeyBoard.SetLightEffect_Strip(type,
             newSpeed,
             newBrightnessLevel,
             color,
             direction,
             synch);
        }

        


        /// <summary>
        /// Unlike SetLightEffect_LightBar_100, this also caches the converted speed, so
        /// GetLightbarSpeed reflects it. For example, UI 70 is stored as 3 and reads back as 10 *
        /// (10 - 3) = 70.
        /// </summary>
        public static void SetLightEffect_LightBar_Peripherals_100(
           byte type,
            byte speed,
            byte brightnessLevel,
            byte color,
            byte direction,
            byte synch
        )
        {
            byte newBrightnessLevel = 50;
            if ((brightnessLevel > 100) || (brightnessLevel < 0))
            {
                newBrightnessLevel = 50;
            }
            else
            {
                newBrightnessLevel = (byte)(brightnessLevel / 2);
            }


            int ileByte = (speed / 10);
            byte newSpeed = (byte)(10 - ileByte);
            if (newSpeed == 0)
            {
                newSpeed = 1;
            }
            // The type is cached as a peripherals effect, while the command goes out through the
            // same SetLightEffect_LightBar call the light bar uses.
            myLightbarTypePeripherals = (FusionLightbarPeripheralsEffect)type;
            myLightbarColor = (FusionLightColor)color;
            myLightbarSpeed = newSpeed;
            myLightbarBrightness = newBrightnessLevel;
            myLightbarDirection = direction;
            FusionController.myIteKeyBoard.SetLightEffect_LightBar(type,
             newSpeed,
             newBrightnessLevel,
             color,
             direction,
             synch);
        }

        /// <summary>
        /// Keyboard setter on the 1-11 speed scale: UI 0-9 gives 11, 100 gives 1. It caches
        /// brightness, speed, colour and direction, but not the effect type, so myLightType still
        /// holds the previous effect.
        /// </summary>
        public static void SetLightEffect_100(
            byte type,
            byte speed,
            byte brightnessLevel,
            byte color,
            byte direction,
            byte synch) {
            byte newBrightnessLevel = 50;
            if ((brightnessLevel > 100) || (brightnessLevel < 0))
            {
                newBrightnessLevel = 50;
            }
            else {
                newBrightnessLevel = (byte)(brightnessLevel / 2);
            }

            int ileByte = (speed / 10);
             // Unlike the light bar setters, this adds 1 and has no clamp. UI 100 gives 1, and 110
             // to 119 would give 0.
             byte speedNew = (byte)( (10 - ileByte) + 1);
            myBrightness = newBrightnessLevel;
            mySpeed = speedNew;
            // Storing the direction argument in myIteDirection means later calls such as
            // UpdateLightEffect resend it.
            myColor = (FusionLightColor)color;
            myIteDirection = direction;
            FusionController.myIteKeyBoard.SetLightEffect_Kb(type,
              speedNew,
             newBrightnessLevel,
             color,
             direction,
             synch);
        }

        /// <summary>
        /// Converts like SetLightEffect_100, but writes into the logo fields and chooses the device
        /// command by the second device id.
        /// </summary>
        public static void SetLightEffect_Logo_100(
          byte type,
          byte speed,
          byte brightnessLevel,
          byte color,
          byte direction,
          byte synch)
        {
            byte newBrightnessLevel = 50;
            if ((brightnessLevel > 100) || (brightnessLevel < 0))
            {
                newBrightnessLevel = 50;
            }
            else
            {
                newBrightnessLevel = (byte)(brightnessLevel / 2);
            }

            int ileByte = (speed / 10);
            byte speedNew = (byte)((10 - ileByte) + 1);
            myBrightnessLogo = newBrightnessLevel;
            mySpeedLogo = speedNew;
            myColorLogo = (FusionLightColor)color;
            myIteDirectionLogo = direction;
            // When GetDeviceId2 returns "8302" the Master18 logo command is used; every other id
            // uses the plain logo command.
            if (FusionController.GetDeviceId2() == "8302") {
                FusionController.myIteKeyBoard.SetLightEffect_Logo_Master18(type,
                  speedNew,
                 newBrightnessLevel,
                 color,
                 direction,
                 synch);
            }
            else {
                FusionController.myIteKeyBoard.SetLightEffect_Logo(type,
                  speedNew,
                 newBrightnessLevel,
                 color,
                 direction,
                 synch);
            }    
        }

        /// <summary>
        /// Same conversion and caching as SetLightEffect_Logo_100, but always sends the Master18
        /// logo command without checking the device id.
        /// </summary>
        public static void SetLightEffect_Logo_100_Master18(
          byte type,
           byte speed,
           byte brightnessLevel,
           byte color,
           byte direction,
           byte synch)
        {
            byte newBrightnessLevel = 50;
            if ((brightnessLevel > 100) || (brightnessLevel < 0))
            { 
                newBrightnessLevel = 50;
            }
            else
            {
                newBrightnessLevel = (byte)(brightnessLevel / 2);
            }

            int ileByte = (speed / 10);
            byte speedNew = (byte)((10 - ileByte) + 1);
            myBrightnessLogo = newBrightnessLevel;
            mySpeedLogo = speedNew;
            myColorLogo = (FusionLightColor)color;
            myIteDirectionLogo = direction;
            FusionController.myIteKeyBoard.SetLightEffect_Logo_Master18(type,
              speedNew,
             newBrightnessLevel,
             color,
             direction,
             synch);
        }
        /// <summary>
        /// Same brightness and speed conversion as SetLightEffect_100, but caches nothing and
        /// returns the device call's result, so callers can detect a failed write.
        /// </summary>
        public static bool SetLightEffect_100_ReturnTrueFalse(
            byte type,
            byte speed,
            byte brightnessLevel,
            byte color,
            byte direction,
            byte synch)
        {
            byte newBrightnessLevel = 50;
            if ((brightnessLevel > 100) || (brightnessLevel < 0))
            {
                newBrightnessLevel = 50;
            }
            else
            {
                newBrightnessLevel = (byte)(brightnessLevel / 2);
            }

            int ileByte = (speed / 10);
            byte speedNew = (byte)((10 - ileByte) + 1);
            return FusionController.myIteKeyBoard.SetLightEffect_Kb_ReturnTrueFalse(type,
              speedNew,
             newBrightnessLevel,
             color,
             direction,
             synch);
        }

        /// <summary>
        /// Maps indices 0 to 17 onto effects in the order Static through Custom5, then resends the
        /// effect with the cached speed, brightness, colour and myIteDirection. An index outside
        /// 0-17 keeps the device object's previous effect and still resends it.
        /// </summary>
        public static void SetLightEffect(int myType) {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                switch (myType)
                {
                    case 0:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Static;
                        break;
                    case 1:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Breathing;
                        break;
                    case 2:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Wave;
                        break;
                    case 3:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.FadeOnKeyPress;
                        break;
                    case 4:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Marquee;
                        break;
                    case 5:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Ripple;
                        break;
                    case 6:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.FlashOnKeyPress;
                        break;
                    case 7:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Neon;
                        break;
                    case 8:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.RainbowMarquee;
                        break;
                    case 9:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.RainDrop;
                        break;
                    case 10:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.CircleMarquee;
                        break;
                    case 11:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Hedge;
                        break;
                    case 12:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Rotate;
                        break;
                    case 13:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Custom1;
                        break;
                    case 14:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Custom2;
                        break;
                    case 15:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Custom3;
                        break;
                    case 16:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Custom4;
                        break;
                    case 17:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Custom5;
                        break;
                }
                // Copying back from the device object keeps myLightType in step even when the
                // switch matched nothing.
                myLightType = FusionController.myIteKeyBoard.myLightEffect;
                FusionController.myIteKeyBoard.SetLightEffect((byte)myLightType, mySpeed, myBrightness, (byte)myColor, myIteDirection);
            }
        }

        /// <summary>
        /// Maps a 10-entry list that leaves out some effects, so index 6 is Neon here but
        /// FlashOnKeyPress in SetLightEffect. The result is then sent right away.
        /// </summary>
        public static void UpdateLightEffectByListViewIndex(int myType) {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                switch (myType)
                {
                    case 0:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Static;
                        break;
                    case 1:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Breathing;
                        break;
                    case 2:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Wave;
                        break;
                    case 3:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.FadeOnKeyPress;
                        break;
                    case 4:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Marquee;
                        break;
                    case 5:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Ripple;
                        break;
                    case 6:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Neon;
                        break;
                    case 7:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.RainDrop;
                        break;              
                    case 8:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Hedge;
                        break;
                    case 9:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Rotate;
                        break;                   
                }
                myLightType = FusionController.myIteKeyBoard.myLightEffect;
                FusionController.myIteKeyBoard.SetLightEffect((byte)myLightType, mySpeed, myBrightness, (byte)myColor, myIteDirection);
            }
        }

        /// <summary>
        /// Maps a 12-entry list without sending anything, so a later UpdateLightEffect or
        /// ChangeLightEffectByRegistry call is needed to reach the device.
        /// </summary>
        public static void UpdateLightEffectByListViewIndexWithoutSetEffect(int myType)
        {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                switch (myType)
                {
                    case 0:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Static;
                        break;
                    case 1:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Breathing;
                        break;
                    case 2:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Wave;
                        break;
                    case 3:
                        // On a ZoneRgb keyboard, index 3 gives Neon, the same effect as index 8;
                        // elsewhere it gives FadeOnKeyPress.
                        if (FusionController.myYE == FusionController.YEKeyboard.ZoneRgb)
                        {
                            FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Neon;
                        }
                        else
                        {
                            FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.FadeOnKeyPress;
                        }
                        break;
                    case 4:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Marquee;
                        break;
                    case 5:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.CircleMarquee;
                        break;
                    case 6:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.RainbowMarquee;
                        break;
                    case 7:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Ripple;
                        break;
                    case 8:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Neon;
                        break;
                    case 9:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.RainDrop;
                        break;
                    case 10:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Hedge;
                        break;
                    case 11:
                        FusionController.myIteKeyBoard.myLightEffect = FusionLightEffect.Rotate;
                        break;
                }
                // Only the cached type changes here; speed, colour and the other fields keep their
                // values.
                myLightType = FusionController.myIteKeyBoard.myLightEffect;
            }
        }


        /// <summary>
        /// ZoneRgb list order starts with FadeOnKeyPress at 0, with Static at 3. Indices outside
        /// 0-7 keep the device object's previous value.
        /// </summary>
        public static void UpdateLightEffectByListViewIndexWithoutSetEffectZoneRgb(int myType)
        {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                switch (myType)
                {
                    case 0:
                        FusionController.myIteKeyBoard.myLightEffectZoneRgb = FusionLightEffectZoneRgb.FadeOnKeyPress;
                        break;
                    case 1:
                        FusionController.myIteKeyBoard.myLightEffectZoneRgb = FusionLightEffectZoneRgb.Breathing;
                        break;
                    case 2:
                        FusionController.myIteKeyBoard.myLightEffectZoneRgb = FusionLightEffectZoneRgb.Wave;
                        break;
                    case 3:
                        FusionController.myIteKeyBoard.myLightEffectZoneRgb = FusionLightEffectZoneRgb.Static;
                        break;
                    case 4:
                        FusionController.myIteKeyBoard.myLightEffectZoneRgb = FusionLightEffectZoneRgb.Marquee;
                        break;
                    case 5:
                        FusionController.myIteKeyBoard.myLightEffectZoneRgb = FusionLightEffectZoneRgb.Ripple;
                        break;
                    case 6:
                        FusionController.myIteKeyBoard.myLightEffectZoneRgb = FusionLightEffectZoneRgb.Neon;
                        break;
                    case 7:
                        FusionController.myIteKeyBoard.myLightEffectZoneRgb = FusionLightEffectZoneRgb.Rotate;
                        break;
                }
                // Like the non-ZoneRgb variant, this only caches the choice and sends nothing.
                myLightTypeZoneRgb = FusionController.myIteKeyBoard.myLightEffectZoneRgb;
            }
        }

        /// <summary>
        /// Caches the effect and sends it at once with the current speed, brightness, colour and
        /// direction, skipping any index mapping.
        /// </summary>
        public static void SetLightEffectByName(FusionLightEffect myType) {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                myLightType = myType;
                FusionController.myIteKeyBoard.SetLightEffect((byte)myType, mySpeed, myBrightness, (byte)myColor, myIteDirection);
            }
        }

        /// <summary>
        /// Resends the cached keyboard state as it is. It is the usual step after the
        /// WithoutSetEffect mappers or the single-field updaters.
        /// </summary>
        public static void UpdateLightEffect() {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                FusionController.myIteKeyBoard.SetLightEffect((byte)myLightType, mySpeed, myBrightness, (byte)myColor, myIteDirection); 
            }
        }

        /// <summary>
        /// Sends the ZoneRgb effect number through the same SetLightEffect call, so the device
        /// reads the byte as a ZoneRgb effect.
        /// </summary>
        public static void UpdateLightEffectZoneRgb()
        {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                FusionController.myIteKeyBoard.SetLightEffect((byte)myLightTypeZoneRgb, mySpeed, myBrightness, (byte)myColor, myIteDirection);
            }
        }

        /// <summary>
        /// Runs without the chipset check and sends through SetLightEffect_Kb with an extra sync
        /// byte, so it depends on myIteKeyBoard being set.
        /// </summary>
        public static void UpdateLightEffectZoneRgb_sync(int mySync)
        {
            
                FusionController.myIteKeyBoard.SetLightEffect_Kb((byte)myLightTypeZoneRgb, mySpeed, myBrightness, (byte)myColor, myIteDirection, (byte)mySync);
            
        }
        
        /// <summary>
        /// Sends the cached light bar type together with the keyboard's speed, brightness, colour
        /// and direction, not the light bar fields, with a sync byte of 0.
        /// </summary>
        public static void UpdateLightBarEffect()
        {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                FusionController.myIteKeyBoard.SetLightEffect_LightBar((byte)myLightbarType, mySpeed, myBrightness, (byte)myColor, myIteDirection, (byte)0);
            }
        }

        /// <summary>
        /// Reapplies the cached effect. On a ZoneRgb keyboard whose device object holds Neon,
        /// FadeOnKeyPress is sent instead, while the cached myLightType stays as it is.
        /// </summary>
        public static void ChangeLightEffectByRegistry() {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                if ((FusionController.myYE == FusionController.YEKeyboard.ZoneRgb) && (FusionController.myIteKeyBoard.myLightEffect == FusionLightEffect.Neon))
                {
                    FusionController.myIteKeyBoard.SetLightEffect((byte)FusionLightEffect.FadeOnKeyPress, mySpeed, myBrightness, (byte)myColor, myIteDirection);
                }
                else
                {
                    FusionController.myIteKeyBoard.SetLightEffect((byte)myLightType, mySpeed, myBrightness, (byte)myColor, myIteDirection);
                } 
            }
        }

        /// <summary>
        /// A cached Rotate is sent as Static with brightness 0. myLightTypeZoneRgb keeps Rotate, so
        /// a later read still reports Rotate.
        /// </summary>
        public static void ChangeLightEffectByRegistryZoneRgb()
        {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                if (myLightTypeZoneRgb == FusionLightEffectZoneRgb.Rotate)
                {
                    // Brightness 0 here is a literal that bypasses myBrightness, so the stored
                    // brightness is kept for the next effect.
                    FusionController.myIteKeyBoard.SetLightEffect((byte)FusionLightEffect.Static, mySpeed, 0, (byte)myColor, myIteDirection);
                }
                else
                {
                    FusionController.myIteKeyBoard.SetLightEffect((byte)myLightTypeZoneRgb, mySpeed, myBrightness, (byte)myColor, myIteDirection);
                } 
            }
        }

        /// <summary>
        /// Same as ChangeLightEffectByRegistryZoneRgb, but a non-Rotate effect is sent twice: once
        /// plainly and once through SetLightEffect_Kb with the sync byte. The Rotate path sends no
        /// sync command.
        /// </summary>
        public static void ChangeLightEffectByRegistryZoneRgb_synch(int mySynch)
        {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                if (myLightTypeZoneRgb == FusionLightEffectZoneRgb.Rotate)
                {
                    FusionController.myIteKeyBoard.SetLightEffect((byte)FusionLightEffect.Static, mySpeed, 0, (byte)myColor, myIteDirection);
                }
                else
                {
                    FusionController.myIteKeyBoard.SetLightEffect((byte)myLightTypeZoneRgb, mySpeed, myBrightness, (byte)myColor, myIteDirection);
                    //the same command as in kb hot-key, to synchronize hot-key with YE
                    FusionController.myIteKeyBoard.SetLightEffect_Kb((byte)myLightTypeZoneRgb, mySpeed, myBrightness, (byte)myColor, myIteDirection, (byte)mySynch);
                } 
            }
        }

        /// <summary>
        /// Requests the current effect, waits a fixed 500 ms for the reply, then reads type, speed,
        /// brightness, colour and direction from bytes 3 to 7. These are raw device values, so
        /// speed is on the device scale, not 0-100.
        /// </summary>
        public static void GetLightEffect() {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                FusionController.myIteKeyBoard.GetLightEffect();
                // The fixed delay is the only thing that orders the request before the buffer
                // reads; if the reply is slower, the bytes read are stale.
                System.Threading.Thread.Sleep(500);
                myLightType = (FusionLightEffect)FusionController.myIteKeyBoard.GetByteInByteArray(3);
                mySpeed = FusionController.myIteKeyBoard.GetByteInByteArray(4);
                myBrightness = FusionController.myIteKeyBoard.GetByteInByteArray(5);
                myColor = (FusionLightColor)FusionController.myIteKeyBoard.GetByteInByteArray(6);
                myIteDirection = FusionController.myIteKeyBoard.GetByteInByteArray(7);
            }
            else if (FusionController.myChipSet == FusionController.ChipSet.Ione)
            {
                // The Ione chipset returns only the light type here, from byte 10 of the profile
                // info, into a separate field.
                FusionController.myIoneKeyBoard.GetProfileInfo();
                System.Threading.Thread.Sleep(500);
                myIoneLightType = (IoneLightType)FusionController.myIoneKeyBoard.getByteFromProfileInfo(10);
            }
        }

        /// <summary>
        /// Reads the ZoneRgb state the same way as GetLightEffect and returns the type. On a
        /// non-Ite chipset it returns the cached value without asking the device.
        /// </summary>
        public static int GetLightEffectZoneRgb()
        {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                FusionController.myIteKeyBoard.GetLightEffectZoneRgb();
                System.Threading.Thread.Sleep(500);
                myLightTypeZoneRgb = (FusionLightEffectZoneRgb)FusionController.myIteKeyBoard.GetByteInByteArray(3);
                mySpeed = FusionController.myIteKeyBoard.GetByteInByteArray(4);
                myBrightness = FusionController.myIteKeyBoard.GetByteInByteArray(5);
                myColor = (FusionLightColor)FusionController.myIteKeyBoard.GetByteInByteArray(6);
                myIteDirection = FusionController.myIteKeyBoard.GetByteInByteArray(7);
            }
            return (int)myLightTypeZoneRgb;
        }

        
        /// <summary>
        /// Reads the logo state into the logo fields only, so keyboard speed and brightness are
        /// untouched.
        /// </summary>
        public static void GetLogoEffectZoneRgb()
        {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                FusionController.myIteKeyBoard.GetLogoEffectZoneRgb();
                System.Threading.Thread.Sleep(500);
                myLightTypeZoneRgbLogo = (FusionLightEffectZoneRgb)FusionController.myIteKeyBoard.GetByteInByteArray(3);
                mySpeedLogo = FusionController.myIteKeyBoard.GetByteInByteArray(4);
                myBrightnessLogo = FusionController.myIteKeyBoard.GetByteInByteArray(5);
                myColorLogo = (FusionLightColor)FusionController.myIteKeyBoard.GetByteInByteArray(6);
                myIteDirectionLogo = FusionController.myIteKeyBoard.GetByteInByteArray(7);
            }
        }

        /// <summary>
        /// Sends the same ZoneRgb request as GetLightEffectZoneRgb, but stores the type and colour
        /// bytes as plain ints in the VH fields instead of the enums.
        /// </summary>
        public static void GetLightEffectZoneRgbVH()
        {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                FusionController.myIteKeyBoard.GetLightEffectZoneRgb();
                System.Threading.Thread.Sleep(500);
                myLightTypeZoneRgbVH = (Byte)FusionController.myIteKeyBoard.GetByteInByteArray(3);
                mySpeed = FusionController.myIteKeyBoard.GetByteInByteArray(4);
                myBrightness = FusionController.myIteKeyBoard.GetByteInByteArray(5);
                myColorVH = (Byte)FusionController.myIteKeyBoard.GetByteInByteArray(6);
                myIteDirection = FusionController.myIteKeyBoard.GetByteInByteArray(7);
                
            }
        }

        /// <summary>
        /// Byte 3 is stored in both the light bar enum and the ZoneRgb light bar enum, so either
        /// getter can report it.
        /// </summary>
        public static void GetLightBarEffect()
        {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                FusionController.myIteKeyBoard.GetLightBarEffect();
                System.Threading.Thread.Sleep(500);
                myLightbarType = (FusionLightbarEffect)FusionController.myIteKeyBoard.GetByteInByteArray(3);
                myLightbarTypeZoneRgb = (FusionLightEffectZoneRgb)FusionController.myIteKeyBoard.GetByteInByteArray(3);

                myLightbarSpeed = FusionController.myIteKeyBoard.GetByteInByteArray(4);
                myLightbarBrightness = FusionController.myIteKeyBoard.GetByteInByteArray(5);
                myLightbarColor = (FusionLightColor)FusionController.myIteKeyBoard.GetByteInByteArray(6);
                myLightbarDirection = FusionController.myIteKeyBoard.GetByteInByteArray(7);
            }
        }

        /// <summary>
        /// Reads the strip reply into the light bar fields, not the strip fields, so GetLightbar...
        /// getters report the strip after this call.
        /// </summary>
        public static void GetLightBarEffect_strip()
        {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                FusionController.myIteKeyBoard.GetLightBarEffect_strip();
                System.Threading.Thread.Sleep(500);
                myLightbarType = (FusionLightbarEffect)FusionController.myIteKeyBoard.GetByteInByteArray(3);
                myLightbarTypeZoneRgb = (FusionLightEffectZoneRgb)FusionController.myIteKeyBoard.GetByteInByteArray(3);

                myLightbarSpeed = FusionController.myIteKeyBoard.GetByteInByteArray(4);
                myLightbarBrightness = FusionController.myIteKeyBoard.GetByteInByteArray(5);
                myLightbarColor = (FusionLightColor)FusionController.myIteKeyBoard.GetByteInByteArray(6);
                myLightbarDirection = FusionController.myIteKeyBoard.GetByteInByteArray(7);
            }
        }


        /// <summary>
        /// Like the strip reader, but it leaves myLightbarTypeZoneRgb unchanged.
        /// </summary>
        public static void GetLightBarEffect_stripM18()
        {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                FusionController.myIteKeyBoard.GetLightBarEffect_stripM18();
                System.Threading.Thread.Sleep(500);
                myLightbarType = (FusionLightbarEffect)FusionController.myIteKeyBoard.GetByteInByteArray(3);

                myLightbarSpeed = FusionController.myIteKeyBoard.GetByteInByteArray(4);
                myLightbarBrightness = FusionController.myIteKeyBoard.GetByteInByteArray(5);
                myLightbarColor = (FusionLightColor)FusionController.myIteKeyBoard.GetByteInByteArray(6);
                myLightbarDirection = FusionController.myIteKeyBoard.GetByteInByteArray(7);
            }
        }

        /// <summary>
        /// Stores the type as a peripherals effect and fills the shared light bar speed,
        /// brightness, colour and direction.
        /// </summary>
        public static void GetLightBarEffect_Peripherals()
        {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                
                FusionController.myIteKeyBoard.GetLightBarEffect_Peripherals();
                System.Threading.Thread.Sleep(500);
                myLightbarTypePeripherals = (FusionLightbarPeripheralsEffect)FusionController.myIteKeyBoard.GetByteInByteArray(3);
                myLightbarSpeed = FusionController.myIteKeyBoard.GetByteInByteArray(4);
                myLightbarBrightness = FusionController.myIteKeyBoard.GetByteInByteArray(5);
                myLightbarColor = (FusionLightColor)FusionController.myIteKeyBoard.GetByteInByteArray(6);
                myLightbarDirection = FusionController.myIteKeyBoard.GetByteInByteArray(7);
                
            }
        }

        /// <summary>
        /// Returns myIteDirection, the byte actually sent with keyboard effects, not myDirection.
        /// </summary>
        public static int GetLightDirection()
        {
            return myIteDirection;
        }

        public static int GetLightbarDirection()
        {
            return myLightbarDirection;
        }

        public static  int GetLightColor() {
            return (int)myColor;
        }

        public static int GetLightbarColor()
        {
            return (int)myLightbarColor;
        }

        /// <summary>
        /// Returns true whatever the chipset, so the result does not show whether anything was
        /// loaded.
        /// </summary>
        public static bool LoadPictureMatrixValue(FusionLightEffect myEffect) {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                FusionController.myIteKeyBoard.LoadPictureMatrixValue(myEffect);
            }
            return true;
        }

        public static bool LoadLightBarPictureMatrixValue(FusionLightbarEffect myEffect)
        {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                FusionController.myIteKeyBoard.LoadLightBarPictureMatrixValue(myEffect);
            }
            return true;
        }
        
        /// <summary>
        /// Calls the device object directly, without the chipset check.
        /// </summary>
        public static void initLightBarPictureMatrix()
        {
            FusionController.myIteKeyBoard.initLightBarPictureMatrix();
        }

        public static void modifySingleBtnColor(int rgbKeyIndex0, byte myColorRed, byte myColorGreen, byte myColorBlue)
        {
            FusionController.myIteKeyBoard.modifySingleBtnColor(rgbKeyIndex0, myColorRed, myColorGreen, myColorBlue);
        }

        public static void modifySingleBtnColorLightBar(int rgbKeyIndex0, byte myColorRed, byte myColorGreen, byte myColorBlue)
        {
            FusionController.myIteKeyBoard.modifySingleBtnColorLightBar(rgbKeyIndex0, myColorRed, myColorGreen, myColorBlue);
        }

        /// <summary>
        /// Returns true without inspecting the device call.
        /// </summary>
        public static bool SetPictureMatrix2Device(byte index)
        {
            FusionController.myIteKeyBoard.SetPictureMatrix2Device(index); 
            return true;
        }

        public static bool SetPictureMatrix2DeviceLightBar(byte index)
        {
            FusionController.myIteKeyBoard.SetPictureMatrix2DeviceLightBar(index);
            return true;
        }

        /// <summary>
        /// Only requests the zone data; GetZoneRgbValue must be called afterwards to read the
        /// buffer it fills.
        /// </summary>
        public static void GetZoneColor(int zoneIndex){
            FusionController.myIteKeyBoard.GetRgbZoneInfo(zoneIndex); 
        }

        /// <summary>
        /// Reads one byte from the reply buffer filled by the last request, such as GetZoneColor or
        /// GetRgbCustomColorsInfo.
        /// </summary>
        public static int GetZoneRgbValue(int rgbIndex)
        {
            return FusionController.myIteKeyBoard.GetByteInBuffer(rgbIndex); 
        }

        public static void SetZoneColors(int zoneIndex, int rColor, int gColor, int bColor, int brightnessLevel){
            FusionController.myIteKeyBoard.SetZoneColors(zoneIndex, rColor, gColor, bColor, brightnessLevel); 
        }


        public static void SetZoneColorsLightBar(int rColor, int gColor, int bColor)
        {
            FusionController.myIteKeyBoard.SetZoneColorsLightBar(rColor, gColor, bColor);
        }
        public static void SetZoneColorsLightBar_Nb(int rColor, int gColor, int bColor)
        {
            FusionController.myIteKeyBoard.SetZoneColorsLightBar_Nb(rColor, gColor, bColor);
        }

        /// <summary>
        /// Picks a zone's cached colour, turns it into an RGB triple, and sends it with the given
        /// brightness. For example, colour number 5 sends 255, 165, 0, and colour 7 sends white.
        /// </summary>
        public static void SetZoneColorsGen2(int zoneIndex, int brightnessLevel)
        {
            int rColor = 255;
            int gColor = 0;
            int bColor =0;
            int colorMode = 1;
            // Only 3 and 4 are told apart; every other zone index, including out-of-range ones,
            // uses myZoneRight.
            if (zoneIndex == 3)
            {
                colorMode = (int)myZoneLeft;
            }
            else if (zoneIndex == 4) {
                colorMode = (int)myZoneCenter; 
            }
            else {
                colorMode = (int)myZoneRight; 
            }

            // Colour numbers 1 to 7 set a triple. Any other number keeps the initial 255, 0, 0.
            switch (colorMode) { 
                case 1:
                    rColor = 255;
                    gColor = 0;
                    bColor = 0;
                    break;
                    case 2:
                    rColor = 0;
                    gColor = 255;
                    bColor = 0;
                    break;
                    case 3:
                    rColor = 255;
                    gColor = 255;
                    bColor = 0;
                    break;
                    case 4:
                    rColor = 0;
                    gColor = 0;
                    bColor = 255;
                    break;
                    case 5:
                    rColor = 255;
                    gColor = 165;
                    bColor = 0;
                    break;
                    case 6:
                    rColor = 128;
                    gColor = 0;
                    bColor = 128;
                    break;
                    case 7:
                    rColor = 255;
                    gColor = 255;
                    bColor = 255;
                    break;
            }

            FusionController.myIteKeyBoard.SetZoneColors(zoneIndex, rColor, gColor, bColor, brightnessLevel);
        }

        /// <summary>
        /// Paints key indices 0 to 127 with one colour, then pushes the matrix to the slot given by
        /// the effect's numeric value minus 51. The result is always true.
        /// </summary>
        public static bool SynchPictureMatrixColor(
          byte myRed,
          byte myGreen,
          byte myBlue,
          FusionLightEffect myEffect)
        {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                // Each key is changed in the local matrix first, and the single send after the
                // loop writes them all at once.
                for (int index = 0; index < 128; ++index) {
                    FusionController.myIteKeyBoard.modifySingleBtnColor(index, myRed, myGreen, myBlue);
                }
                // An effect value below 51 would give a negative int whose byte cast wraps, so
                // callers pass effects numbered from 51.
                FusionController.myIteKeyBoard.SetPictureMatrix2Device((byte)((int)myEffect-51));
            }
            return true;
        }

         /// <summary>
         /// Same as SynchPictureMatrixColor, but passes a sleep time to the device send.
         /// </summary>
         public static bool SynchPictureMatrixColorSleepTime(
          byte myRed,
          byte myGreen,
          byte myBlue,
          FusionLightEffect myEffect,
          int mySleep)
        {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                for (int index = 0; index < 128; ++index) {
                    FusionController.myIteKeyBoard.modifySingleBtnColor(index, myRed, myGreen, myBlue);
                }
                FusionController.myIteKeyBoard.SetPictureMatrix2DeviceSleepTime((byte)((int)myEffect-51), mySleep);
            }
            return true;
        }

        /// <summary>
        /// Returns the device object's text form of its current picture matrix.
        /// </summary>
        public static string GetPictureMatrixString() {
            return FusionController.myIteKeyBoard.GetPictureMatrixString();
        }
        /// <summary>
        /// The custom colour setters below send only on the Ite chipset and return true in every
        /// case.
        /// </summary>
        public static bool SetKbCustomColor(
           byte myRed,
           byte myGreen,
           byte myBlue) 
        {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                FusionController.myIteKeyBoard.SetKbCustomColor(myRed, myGreen, myBlue);  
            }
            return true;
        }

        public static bool SetLightbarCustomColor(
           byte myRed,
           byte myGreen,
           byte myBlue)
        {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                FusionController.myIteKeyBoard.SetLightbarCustomColor(myRed, myGreen, myBlue);
            }
            return true;
        }

        /// <summary>
        /// Takes an area index in addition to the colour; the M18, M18a and M16 variants differ
        /// only in which device command they call.
        /// </summary>
        public static bool SetKbCustomColorM18(
            byte areaIndex,
           byte myRed,
           byte myGreen,
           byte myBlue)
        {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                FusionController.myIteKeyBoard.SetKbCustomColorM18(areaIndex,myRed, myGreen, myBlue);
            }
            return true;
        }

        public static bool SetKbCustomColorM18a(
            byte areaIndex,
           byte myRed,
           byte myGreen,
           byte myBlue)
        {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                FusionController.myIteKeyBoard.SetKbCustomColorM18a(areaIndex, myRed, myGreen, myBlue);
            }
            return true;
        }

        public static bool SetLightbarCustomColorM18(
            byte areaIndex,
           byte myRed,
           byte myGreen,
           byte myBlue)
        {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                FusionController.myIteKeyBoard.SetLightbarCustomColorM18(areaIndex,myRed, myGreen, myBlue);
            }
            return true;
        }

        public static bool SetLightbarCustomColorM18a(
            byte areaIndex,
           byte myRed,
           byte myGreen,
           byte myBlue)
        {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                FusionController.myIteKeyBoard.SetLightbarCustomColorM18a(areaIndex, myRed, myGreen, myBlue); 
            }
            return true;
        }

        public static bool SetKbCustomColorM16(
            byte areaIndex,
           byte myRed,
           byte myGreen,
           byte myBlue)
        {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                FusionController.myIteKeyBoard.SetKbCustomColorM16(areaIndex, myRed, myGreen, myBlue); 
            }
            return true;
        }

        public static bool SetLightbarCustomColorM16(
            byte areaIndex,
           byte myRed,
           byte myGreen,
           byte myBlue)
        {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                FusionController.myIteKeyBoard.SetLightbarCustomColorM16(areaIndex, myRed, myGreen, myBlue); 
            }
            return true;
        }

        /// <summary>
        /// Requests custom colour data for a zone; the reply is read afterwards with
        /// GetZoneRgbValue or GetByteInBuffer.
        /// </summary>
        public static void GetRgbCustomColorsInfo(int zoneIndex)
        {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                FusionController.myIteKeyBoard.GetRgbCustomColorsInfo(zoneIndex); 
            }
        }

        public static void GetRgbCustomColorsInfoLightbar(int zoneIndex)
        {
            if (FusionController.myChipSet == FusionController.ChipSet.Ite)
            {
                FusionController.myIteKeyBoard.GetRgbCustomColorsInfoLightbar(zoneIndex);
            }
        }

        /// <summary>
        /// Same buffer read as GetZoneRgbValue, returned as its decimal text.
        /// </summary>
        public static string GetByteInBuffer(int myIndex) {
            return FusionController.myIteKeyBoard.GetByteInBuffer(myIndex).ToString();
        }

    }
}
