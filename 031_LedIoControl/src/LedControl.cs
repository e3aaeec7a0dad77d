/*
 * Detects the CPU vendor and the motherboard from two packed hardware ID words, picks the lighting
 * controller chip, and turns caller-level lighting requests into mode and color calls on a
 * MncLedCtrl. The constructor fixes the call order. GetPlatform fills m_Platform, then GetMBID
 * uses it with the ID words to set MB_Id, then Initial_v4 runs LedFuncSupported to unpack bit
 * fields such as LedFuncType before GetLedCtrlBy reads them. Each Set_IT86xx_* method turns a
 * caller mode number into a controller mode number and sends mode and color to the shared static
 * mncLedObj. That object is created during initialization only when the chosen chip is IT8688, so
 * the setters depend on that outcome.
 */
using System;
using System.IO;
using Microsoft.Win32;
using monocled;
using LedIoControl.LEDFunc;

namespace LedIoControl
{
    /// <summary>
    /// Decoded IDs are per instance, but LedObj, mncLedObj and LedFuncType are static. Constructing
    /// a second LedControl therefore replaces the controller objects and the function type seen by
    /// every instance.
    /// </summary>
    public class LedControl
    {
        /// <summary>
        /// Set by GetMBID in the constructor. It stays UnknownMB on a non-Intel CPU because GetMBID
        /// assigns board values only when m_Platform is Intel.
        /// </summary>
        public MBIdentify MB_Id { get; private set; }

        /// <summary>
        /// Value returned by GetLedCtrlBy. Only IT8688 makes Initial_v4 create mncLedObj; any other
        /// known chip leaves it unset while Initial_v4 still returns true.
        /// </summary>
        public enum LED_CTRL_BY
        {
            Unknown = 0,
            CannonLake_PCH = 1,
            IT8686 = 2,
            IT8688 = 3,
            IT8295 = 4,
            IT8297 = 5,
        }

        /// <summary>
        /// Filled by GetPlatform from the registry processor name. It stays Unknown when the name
        /// mentions neither vendor or cannot be read.
        /// </summary>
        public enum PLATFORM
        {
            Unknown = 0,
            Intel = 1,
            AMD = 2
        };

        /// <summary>
        /// LedFuncSupported records its selection in monoPaltform using these values.
        /// </summary>
        public enum MonocPlatform
        {
            Unknow = 0,
            I_B360_Mono = 1,
            I_Z370_Mono = 2,
            I_H370_Mono = 3,
            I_H310_Mono = 4,
            A_AM4_Mono = 5,
            A_B450_Mono = 6,
            I_Z390_Mono_PCH = 7,
            I_Z390_Mono_IT8688 = 8,
            A_X570_Mono_IT8688 = 9,
            I_Z490_Mono_IT8688 = 10,
        }

        /// <summary>
        /// GetMBID returns these values: Intel boards numbered from 1 upward, AMD boards from 101,
        /// and UnknownMB (0) when no mapping matches.
        /// </summary>
        public enum MBIdentify
        {
            UnknownMB   = 0,
            I_200Ser    = 1,
            I_X299      = 2,
            I_B360      = 3,
            I_Z370      = 4,
            I_H370      = 5,
            I_Z390      = 6,
            I_H310      = 7,
            I_Z490      = 8,
            I_B460      = 9,
            I_H410      = 10,
            I_H470      = 11,
            I_H510      = 12,
            A_AM4       = 101,
            A_AX370     = 102,
            A_X399      = 103,
            A_AX470     = 104,
            A_B450      = 105,
            A_X570      = 106
        }

        /// <summary>
        /// Status codes returned by GetPlatform: 0 on success and 4317 when the processor name
        /// cannot be read.
        /// </summary>
        internal const uint ERROR_SUCCESS = 0;
        internal const uint ERROR_INVALID_OPERATION = 4317;
        internal const byte LED1FE1R    = 0x03;
        internal const byte LED1PD1R    = 0x0C;
        internal const byte LED1PD2R    = 0x0D;
        internal const byte LED2FE1R    = 0x13;
        internal const byte LED2PD1R    = 0x1C;
        internal const byte LED2PD2R    = 0x1D;

        /// <summary>
        /// Top four bits of the first ID word, set in the constructor. It selects the branches in
        /// LedFuncSupported, Initial_v4 and GetLedCtrlBy.
        /// </summary>
        public uint siv_Pid = 0;
        /// <summary>
        /// Raw ID words from the constructor arguments. LedIdv4 is also passed as the last argument
        /// of every MncLedCtrl call in this class.
        /// </summary>
        public uint LedIdv4 = 0;
        public uint LedIdv3 = 0;
        /// <summary>
        /// Bits 20-23 of LedIdv4, set by LedFuncSupported and read by SetLedMode and GetLedCtrlBy.
        /// Because it is static, the value carries over between instances.
        /// </summary>
        public static uint LedFuncType = 0;
        public uint ModelType = 0;
        private bool newLedID = false;
        /// <summary>
        /// Bits 16-19 of LedIdv4, handed to MncLedCtrl as GpioPinConfigType.
        /// </summary>
        private uint ioPinConfigType = 0;
        private uint hwmColorNow = 0;
        /// <summary>
        /// Bits 27-31 of LedIdv4, taken without a mask, handed to MncLedCtrl.
        /// </summary>
        private uint uChipId = 0;
        private MonocPlatform monoPaltform = 0;

        private LED_CTRL_BY LedCtrlBy = LED_CTRL_BY.Unknown;
        /// <summary>
        /// Stays -1 until a nonzero LedIdv4 arrives, then becomes 4. It is set before Initial_v4
        /// runs and keeps that value whatever Initial_v4 returns.
        /// </summary>
        public int LedVer = -1;


        /// <summary>
        /// Shared by all instances. LedObj is replaced in every constructor, but mncLedObj is
        /// assigned only when the chip is IT8688. Otherwise it keeps null or an object from an
        /// earlier instance.
        /// </summary>
        public static LEDCtrl LedObj = null;
        public static MncLedCtrl mncLedObj = null;
        private PLATFORM m_Platform = PLATFORM.Unknown;

        /// <summary>
        /// Decodes the board from the two hardware ID values and sets up the lighting controller.
        /// If ui32LedId is 0, nothing is set up (LedVer stays -1).
        /// </summary>
        public LedControl(uint ui32SivId, uint ui32LedId)
        {
            // Must run before GetMBID, which yields UnknownMB unless m_Platform is already Intel.
            // The status code it returns is not used here.
            GetPlatform();
            // Both ID words are stored before GetMBID because GetMBID reads the fields, not the
            // constructor arguments.
            LedIdv4 = ui32LedId;
            LedIdv3 = ui32SivId;
            // MB_Id has to be set before Initial_v4 because LedFuncSupported switches on it.
            MB_Id = (MBIdentify)GetMBID();
            LedObj = new LEDCtrl();

            // Only a nonzero second ID word leads to controller setup. LedObj has already been
            // created above in either case.
            if (LedIdv4 != 0) {
                newLedID = true;
                // Same top-nibble extraction that GetMBID uses. For example, a first ID word of
                // 0x4xxxxxxx gives siv_Pid 4.
                siv_Pid = LedIdv3 >> 28;
                LedVer = 4;
                if (File.Exists("yccdrvv3.dll")) { }
                // The bool result is not kept. After this call returns, mncLedObj has been set by
                // it only if GetLedCtrlBy chose IT8688.
                Initial_v4();
            }
            // Without a v4 LED id LedVer stays -1 and no controller is set up.
        }

        /// <summary>
        /// Maps caller modes to controller modes for a single-color zone: 0→2, 1→3, 4→6, 8→0, 9→12,
        /// 11→11, and any other value→2. The mode is sent first, then _color as both color
        /// arguments; mode 8 sends no color. It needs mncLedObj to exist, and every path returns 0.
        /// </summary>
        public int Set_IT86xx_LedMode(int _zone, int _mode, int _color)
        {
            switch (_mode)
            {
                case 0:
                    mncLedObj.SetLedMode_2(_zone, 2, LedIdv4);//static
                    mncLedObj.SetLedColor(_zone, (uint)_color, (uint)_color, LedIdv4);
                    break;
                case 1:
                    mncLedObj.SetLedMode_2(_zone, 3, LedIdv4);//breath
                    mncLedObj.SetLedColor(_zone, (uint)_color, (uint)_color, LedIdv4);
                    break;
                case 4:
                    mncLedObj.SetLedMode_2(_zone, 6, LedIdv4);//flash
                    mncLedObj.SetLedColor(_zone, (uint)_color, (uint)_color, LedIdv4);
                    break;
                case 8:
                    mncLedObj.SetLedMode_2(_zone, 0, LedIdv4);//off
                    break;
                case 9:
                    mncLedObj.SetLedMode_2(_zone, 12, LedIdv4);
                    mncLedObj.SetLedColor(_zone, (uint)_color, (uint)_color, LedIdv4);
                    break;
                case 11:
                    mncLedObj.SetLedMode_2(_zone, 11, LedIdv4);//musical
                    mncLedObj.SetLedColor(_zone, (uint)_color, (uint)_color, LedIdv4);
                    break;
                default:
                    mncLedObj.SetLedMode_2(_zone, 2, LedIdv4);//static
                    mncLedObj.SetLedColor(_zone, (uint)_color, (uint)_color, LedIdv4);
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Applies the same mode mapping as Set_IT86xx_LedMode to the digital LED path, which takes
        /// no zone. Only the mode number is sent to the controller, and every path returns 0.
        /// </summary>
        public int Set_IT86xx_DigitalLedMode(int _mode, int _color)
        {
            switch (_mode)
            {
                case 0:
                    mncLedObj.SetDigitalLedMode(2, LedIdv4);//static
                    break;
                case 1:
                    mncLedObj.SetDigitalLedMode(3, LedIdv4);//breath
                    break;
                case 4:
                    mncLedObj.SetDigitalLedMode(6, LedIdv4);//flash
                    break;
                case 8:
                    mncLedObj.SetDigitalLedMode(0, LedIdv4);//off
                    break;
                case 9:
                    mncLedObj.SetDigitalLedMode(12, LedIdv4);//dual
                    break;
                case 11:
                    mncLedObj.SetDigitalLedMode(11, LedIdv4);//musical
                    break;
                default:
                    mncLedObj.SetDigitalLedMode(2, LedIdv4);//static
                    break;
            }
            return 0;
        }

        /// <summary>
        /// ARGB version of the mode mapping. Modes 0, 1, 4, 8, 11 and the default set the mode,
        /// then write the FIFO color. Modes 13, 14, 15 and 17 write the segment color first and
        /// then switch mode, while 16, 18 and 20 send only the mode. Mode 19 streams a prepared
        /// buffer to one or both strips. Every path returns 0.
        /// </summary>
        public int Set_IT86xx_LedMode_ARGB(int _zone, int _mode, int _color)
        {
            byte[] _argbledVal = new byte[32];
            switch (_mode)
            {

                case 0:
                    mncLedObj.SetLedMode_ARGB(_zone, 2, LedIdv4);
                    mncLedObj.SetLedColor_ARGB_FIFO(_zone, (uint)_color, (uint)_color, LedIdv4);
                    break;
                case 1:
                    mncLedObj.SetLedMode_ARGB(_zone, 3, LedIdv4);
                    mncLedObj.SetLedColor_ARGB_FIFO(_zone, (uint)_color, (uint)_color, LedIdv4);
                    break;
                case 4:
                    mncLedObj.SetLedMode_ARGB(_zone, 6, LedIdv4);
                    mncLedObj.SetLedColor_ARGB_FIFO(_zone, (uint)_color, (uint)_color, LedIdv4);
                    break;
                case 8:
                    mncLedObj.SetLedMode_ARGB(_zone, 0, LedIdv4);
                    mncLedObj.SetLedColor_ARGB_FIFO(_zone, (uint)_color, (uint)_color, LedIdv4);
                    break;
                case 9:
                    mncLedObj.SetLedMode_ARGB(_zone, 12, LedIdv4);
                    // Mode 9 does not use _color and sends 65280 for both color arguments.
                    mncLedObj.SetLedColor_ARGB_FIFO(_zone, (uint)65280 /*0000ff00*/, (uint)65280 /*0000ff00*/, LedIdv4);
                    break;
                case 11:
                    mncLedObj.SetLedMode_ARGB(_zone, 11, LedIdv4);
                    mncLedObj.SetLedColor_ARGB_FIFO(_zone, (uint)_color, (uint)_color, LedIdv4);
                    break;
                // In the segment modes the color is written before the mode change, the reverse of
                // the FIFO cases above.
                case 13:
                    mncLedObj.SetLedColor_ARGB_Segment(_zone, (uint)_color, (uint)_color, LedIdv4);
                    mncLedObj.SetLedMode_ARGB(_zone, 13, LedIdv4);
                    break;
                case 14:
                    mncLedObj.SetLedColor_ARGB_Segment(_zone, (uint)_color, (uint)_color, LedIdv4);
                    mncLedObj.SetLedMode_ARGB(_zone, 14, LedIdv4);
                    break;
                case 15:
                    mncLedObj.SetLedColor_ARGB_Segment(_zone, (uint)_color, (uint)_color, LedIdv4);
                    mncLedObj.SetLedMode_ARGB(_zone, 15, LedIdv4);
                    break;
                case 16:
                    mncLedObj.SetLedMode_ARGB(_zone, 16, LedIdv4);
                    break;
                case 17:
                    mncLedObj.SetLedColor_ARGB_Segment(_zone, (uint)_color, (uint)_color, LedIdv4);
                    mncLedObj.SetLedMode_ARGB(_zone, 17, LedIdv4);
                    break;
                case 18:
                    mncLedObj.SetLedMode_ARGB(_zone, 18, LedIdv4);
                    break;

                // The braces give _buf a scope limited to this case.
                case 19:
                    {
                        // 57 groups of 9 bytes is 513 bytes, but the buffer holds 516. The loop
                        // never writes the last 3 bytes, so they stay 0.
                        byte[] _buf = new byte[57 * 9 + 3];
                        // i takes the values 0, 9, 18 … 504, which is 57 passes. Each pass writes
                        // three 3-byte triples, (0,255,0), (255,0,0) and (0,0,255), so the same
                        // 9-byte pattern repeats through the buffer.
                        for (int i = 0; i < 57 * 9; i += 9)
                        {
                            _buf[i + 0] = 0;
                            _buf[i + 1] = 255;
                            _buf[i + 2] = 0;

                            _buf[i + 3] = 255;
                            _buf[i + 4] = 0;
                            _buf[i + 5] = 0;

                            _buf[i + 6] = 0;
                            _buf[i + 7] = 0;
                            _buf[i + 8] = 255;
                        }


                        // The mode is switched before the buffer is streamed.
                        mncLedObj.SetLedMode_ARGB(_zone, 19, LedIdv4);
                        // Zone 0 or 1 selects one strip. Any other zone value, such as -1 or 2,
                        // sends the same buffer to both strips, strip 0 first.
                        if (_zone == 0)
                            mncLedObj.SetLedColor_ARGB_Strip0_FIFO(ref _buf);
                        else if (_zone == 1)
                            mncLedObj.SetLedColor_ARGB_Strip1_FIFO(ref _buf);
                        else
                        {
                            mncLedObj.SetLedColor_ARGB_Strip0_FIFO(ref _buf);
                            mncLedObj.SetLedColor_ARGB_Strip1_FIFO(ref _buf);
                        }
                    }
                    break;
                case 20:
                    mncLedObj.SetLedMode_ARGB(_zone, 20, LedIdv4);
                    break;


                default:
                    mncLedObj.SetLedMode_ARGB(_zone, 2, LedIdv4);
                    mncLedObj.SetLedColor_ARGB_FIFO(_zone, (uint)_color, (uint)_color, LedIdv4);
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Mode mapping for ARGB zones with PWM sync: 0→2, 1→3, 4→6, 8 and 9→8, 11→11, and the
        /// default→2. Color goes to both the ARGB FIFO and the plain LED color. For mode 0 and the
        /// default the mode is set first, while 1, 4 and 11 write the colors first and the mode
        /// last. Modes 8 and 9 write no color, and every path returns 0.
        /// </summary>
        public int Set_IT86xx_LedMode_ARGB_PWM_SYNC(int _zone, int _mode, int _color)
        {
            byte[] _argbledVal = new byte[32];
            switch (_mode)
            {
                case 0:
                    mncLedObj.SetLedMode_ARGB_PWM_SYNC(_zone, 2, LedIdv4);
                    mncLedObj.SetLedColor_ARGB_FIFO(_zone, (uint)_color, (uint)_color, LedIdv4);
                    mncLedObj.SetLedColor(_zone, (uint)_color, (uint)_color, LedIdv4);
                    break;
                case 1:
                    mncLedObj.SetLedColor_ARGB_FIFO(_zone, (uint)_color, (uint)_color, LedIdv4);
                    mncLedObj.SetLedColor(_zone, (uint)_color, (uint)_color, LedIdv4);
                    mncLedObj.SetLedMode_ARGB_PWM_SYNC(_zone, 3, LedIdv4);
                    break;
                case 4:
                    mncLedObj.SetLedColor_ARGB_FIFO(_zone, (uint)_color, (uint)_color, LedIdv4);
                    mncLedObj.SetLedColor(_zone, (uint)_color, (uint)_color, LedIdv4);
                    mncLedObj.SetLedMode_ARGB_PWM_SYNC(_zone, 6, LedIdv4);
                    break;
                case 8:
                    mncLedObj.SetLedMode_ARGB_PWM_SYNC(_zone, 8, LedIdv4);
                    break;
                case 9:
                    mncLedObj.SetLedMode_ARGB_PWM_SYNC(_zone, 8, LedIdv4);
                    break;
                case 11:
                    mncLedObj.SetLedColor_ARGB_FIFO(_zone, (uint)_color, (uint)_color, LedIdv4);
                    mncLedObj.SetLedColor(_zone, (uint)_color, (uint)_color, LedIdv4);
                    mncLedObj.SetLedMode_ARGB_PWM_SYNC(_zone, 11, LedIdv4);
                    break;
                default:
                    mncLedObj.SetLedMode_ARGB_PWM_SYNC(_zone, 2, LedIdv4);
                    mncLedObj.SetLedColor_ARGB_FIFO(_zone, (uint)_color, (uint)_color, LedIdv4);
                    mncLedObj.SetLedColor(_zone, (uint)_color, (uint)_color, LedIdv4);
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Fills info with the strip count reply for zone 0 or 1. For any other zone nothing is
        /// called and info keeps what the caller passed.
        /// </summary>
        public void Set_IT86xx_Get_STRIP_INFO(int _zone, ref byte[] info)
        {
            if (_zone == 0)
                mncLedObj.GET_ARGB_STRIP0_COUNT(ref info);
            else if (_zone == 1)
                mncLedObj.GET_ARGB_STRIP1_COUNT(ref info);
        }

        /// <summary>
        /// Streams a caller-built buffer to strip 0 or 1, in the same form mode 19 of
        /// Set_IT86xx_LedMode_ARGB builds. Other zone values are ignored.
        /// </summary>
        public void Set_IT86xx_Set_STRIP_FIFO(int _zone,ref byte[] FifoBuf)
        {
            if (_zone == 0)
                mncLedObj.SetLedColor_ARGB_Strip0_FIFO(ref FifoBuf);
            else if (_zone == 1)
                mncLedObj.SetLedColor_ARGB_Strip1_FIFO(ref FifoBuf);
        }

        /// <summary>
        /// Sends one speed/brightness byte for an ARGB zone. Caller mode 1 becomes 3, 4 becomes 6
        /// and 9 becomes 12, while 11 and 13 through 21 pass through unchanged. Any other mode,
        /// including 0, 8 and 12, sends nothing, and 0 is returned either way.
        /// </summary>
        public int Set_IT86xx_LedSpeedBrightness_ARGB(int _zone, int _mode, byte _value)
        {
            byte[] _argbledVal = new byte[32];
            switch (_mode)
            {

                case 1:
                    mncLedObj.SetLedSpeedBrightness_ARGB(_zone, 3, _value, LedIdv4);
                    break;
                case 4:
                    mncLedObj.SetLedSpeedBrightness_ARGB(_zone, 6, _value, LedIdv4);
                    break;
                case 9:
                    mncLedObj.SetLedSpeedBrightness_ARGB(_zone, 12, _value, LedIdv4);
                    break;
                case 11:
                    mncLedObj.SetLedSpeedBrightness_ARGB(_zone, 11, _value, LedIdv4);
                    break;
                case 13:
                    mncLedObj.SetLedSpeedBrightness_ARGB(_zone, 13, _value, LedIdv4);
                    break;
                case 14:
                    mncLedObj.SetLedSpeedBrightness_ARGB(_zone, 14, _value, LedIdv4);
                    break;
                case 15:
                    mncLedObj.SetLedSpeedBrightness_ARGB(_zone, 15, _value, LedIdv4);
                    break;
                case 16:
                    mncLedObj.SetLedSpeedBrightness_ARGB(_zone, 16, _value, LedIdv4);
                    break;
                case 17:
                    mncLedObj.SetLedSpeedBrightness_ARGB(_zone, 17, _value, LedIdv4);
                    break;
                case 18:
                    mncLedObj.SetLedSpeedBrightness_ARGB(_zone, 18, _value, LedIdv4);
                    break;
                case 19:
                    mncLedObj.SetLedSpeedBrightness_ARGB(_zone, 19, _value, LedIdv4);
                    break;
                case 20:
                    mncLedObj.SetLedSpeedBrightness_ARGB(_zone, 20, _value, LedIdv4);
                    break;
                case 21:
                    mncLedObj.SetLedSpeedBrightness_ARGB(_zone, 21, _value, LedIdv4);
                    break;
            }
            return 0;
        }

        /// <summary>
        /// PWM counterpart with a shorter list: 1→3, 4→6, 9→12, and 11 and 21 unchanged. Any other
        /// mode sends nothing, and 0 is still returned.
        /// </summary>
        public int Set_IT86xx_LedSpeedBrightness_PWM(int _zone, int _mode, byte _value)
        {
            switch (_mode)
            {

                case 1:
                    mncLedObj.SetLedSpeedBrightness_PWM(_zone, 3, _value, LedIdv4);
                    break;
                case 4:
                    mncLedObj.SetLedSpeedBrightness_PWM(_zone, 6, _value, LedIdv4);
                    break;
                case 9:
                    mncLedObj.SetLedSpeedBrightness_PWM(_zone, 12, _value, LedIdv4);
                    break;
                case 11:
                    mncLedObj.SetLedSpeedBrightness_PWM(_zone, 11, _value, LedIdv4);
                    break;
                case 21:
                    mncLedObj.SetLedSpeedBrightness_PWM(_zone, 21, _value, LedIdv4);
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Set Led Mode for digital led
        /// led mode
        /// </summary>
        /// <param name="iAudLedNewVal"></param>
        private void SetLedMode(AudioLedMode iAudLedNewVal)
        {
            // Each AudioLedMode becomes one controller mode: Off 0, On 2, Breath 3, Flash 6,
            // DoubleFlash 11, ColorCycle 12, Tempo 4, Random 7. On I_Z490, I_B460, I_H410 and
            // I_H510 the mode goes to zone -1, except for color cycle. Other boards check
            // LedFuncType: with 4 they also switch the audio LED through LedObj and target zone 1,
            // otherwise zone -1. An unlisted value changes nothing.
            switch (iAudLedNewVal)
            {
                case AudioLedMode.LedOff:
                    {
                        switch (MB_Id)
                        {
                            case MBIdentify.I_Z490:
                            case MBIdentify.I_B460:
                            case MBIdentify.I_H410:
                            case MBIdentify.I_H510:
                                mncLedObj.SetLedMode_2((int)-1, (int)0, LedIdv4);
                                break;
                            default:
                                // With LedFuncType 4, the Off case turns the audio LED off. Every
                                // other case below turns it on before setting zone 1.
                                if (LedFuncType == 4)
                                {
                                    LedObj.SetAudioLed(AudioLedMode.LedOff);
                                    mncLedObj.SetLedMode_2((int)1, (int)0, LedIdv4);
                                }
                                else
                                    mncLedObj.SetLedMode_2((int)-1, (int)0, LedIdv4);
                                break;
                        }
                    }

                    break;
                case AudioLedMode.LedOn:
                    {
                        switch (MB_Id)
                        {
                            case MBIdentify.I_Z490:
                            case MBIdentify.I_B460:
                            case MBIdentify.I_H410:
                            case MBIdentify.I_H510:
                                mncLedObj.SetLedMode_2((int)-1, (int)2, LedIdv4);
                                break;
                            default:
                                if (LedFuncType == 4)
                                {
                                    LedObj.SetAudioLed(AudioLedMode.LedOn);
                                    mncLedObj.SetLedMode_2((int)1, (int)2, LedIdv4);
                                }
                                else
                                    mncLedObj.SetLedMode_2((int)-1, (int)2, LedIdv4);
                                break;
                        }
                    }
                    break;
                case AudioLedMode.LedBreath:
                    {
                        switch (MB_Id)
                        {
                            case MBIdentify.I_Z490:
                            case MBIdentify.I_B460:
                            case MBIdentify.I_H410:
                            case MBIdentify.I_H510:
                                mncLedObj.SetLedMode_2((int)-1, (int)3, LedIdv4);
                                break;
                            default:
                                if (LedFuncType == 4)
                                {
                                    LedObj.SetAudioLed(AudioLedMode.LedOn);
                                    mncLedObj.SetLedMode_2((int)1, (int)3, LedIdv4);
                                }
                                else
                                    mncLedObj.SetLedMode_2((int)-1, (int)3, LedIdv4);
                                break;
                        }
                    }
                    break;
                case AudioLedMode.LedFlash:
                    {
                        switch (MB_Id)
                        {
                            case MBIdentify.I_Z490:
                            case MBIdentify.I_B460:
                            case MBIdentify.I_H410:
                            case MBIdentify.I_H510:
                                mncLedObj.SetLedMode_2((int)-1, (int)6, LedIdv4);
                                break;
                            default:
                                if (LedFuncType == 4)
                                {
                                    LedObj.SetAudioLed(AudioLedMode.LedOn);
                                    mncLedObj.SetLedMode_2((int)1, (int)6, LedIdv4);
                                }
                                else
                                    mncLedObj.SetLedMode_2((int)-1, (int)6, LedIdv4);
                                break;
                        }
                    }
                    break;
                case AudioLedMode.LedDoubleFlash:
                    {
                        switch (MB_Id)
                        {
                            case MBIdentify.I_Z490:
                            case MBIdentify.I_B460:
                            case MBIdentify.I_H410:
                            case MBIdentify.I_H510:
                                mncLedObj.SetLedMode_2((int)-1, (int)11, LedIdv4);
                                break;
                            default:
                                if (LedFuncType == 4)
                                {
                                    LedObj.SetAudioLed(AudioLedMode.LedOn);
                                    mncLedObj.SetLedMode_2((int)1, (int)11, LedIdv4);
                                }
                                else
                                    mncLedObj.SetLedMode_2((int)-1, (int)11, LedIdv4);
                                break;
                        }

                    }
                    break;
                case AudioLedMode.LedColorCycle:
                    {
                        switch (MB_Id)
                        {
                            case MBIdentify.I_Z490:
                            case MBIdentify.I_B460:
                            case MBIdentify.I_H410:
                            case MBIdentify.I_H510:
                                // On these boards color cycle is split across two calls: zone 0 is
                                // set to mode 2 and zone 1 to mode 12.
                                mncLedObj.SetLedMode_2((int)0, (int)2, LedIdv4);
                                mncLedObj.SetLedMode_2((int)1, (int)12, LedIdv4);
                                break;

                            default:
                                if (LedFuncType == 4)
                                {
                                    LedObj.SetAudioLed(AudioLedMode.LedOn);
                                    mncLedObj.SetLedMode_2((int)1, (int)12, LedIdv4);
                                }
                                else
                                    mncLedObj.SetLedMode_2((int)-1, (int)12, LedIdv4);
                                break;
                        }

                    }
                    break;
                case AudioLedMode.LedTempo:
                    {
                        switch (MB_Id)
                        {
                            case MBIdentify.I_Z490:
                            case MBIdentify.I_B460:
                            case MBIdentify.I_H410:
                            case MBIdentify.I_H510:
                                mncLedObj.SetLedMode_2((int)-1, (int)4, LedIdv4);
                                break;
                            default:
                                if (LedFuncType == 4)
                                {
                                    LedObj.SetAudioLed(AudioLedMode.LedOn);
                                    mncLedObj.SetLedMode_2((int)1, (int)4, LedIdv4);
                                }
                                else
                                    mncLedObj.SetLedMode_2((int)-1, (int)4, LedIdv4);
                                break;
                        }

                    }
                    break;
                case AudioLedMode.LedRanDom:
                    {
                        switch (MB_Id)
                        {
                            case MBIdentify.I_Z490:
                            case MBIdentify.I_B460:
                            case MBIdentify.I_H410:
                            case MBIdentify.I_H510:
                                mncLedObj.SetLedMode_2((int)-1, (int)7, LedIdv4);
                                break;
                            default:
                                if (LedFuncType == 4)
                                {
                                    LedObj.SetAudioLed(AudioLedMode.LedOn);
                                    mncLedObj.SetLedMode_2((int)1, (int)7, LedIdv4);
                                }
                                else
                                    mncLedObj.SetLedMode_2((int)-1, (int)7, LedIdv4);
                                break;
                        }

                    }

                    break;
            }
        }

        /// <summary>
        /// Reads ProcessorNameString from the first CentralProcessor key and sets m_Platform with a
        /// lower-cased substring test, checking "intel" before "amd". A readable name that matches
        /// neither leaves m_Platform Unknown and still returns 0. A missing key, an empty name or
        /// any exception returns ERROR_INVALID_OPERATION.
        /// </summary>
        private uint GetPlatform()
        {
            uint ret = 0;

            RegistryKey lm = Registry.LocalMachine;
            string key = "HARDWARE\\DESCRIPTION\\System\\CentralProcessor\\0";
            try
            {
                // lm is reused to hold the subkey. OpenSubKey returns null when the key is absent,
                // and the else branch handles that case.
                lm = lm.OpenSubKey(key);
                if (lm != null)
                {
                    // Because of the "" default and the IsNullOrEmpty test, an absent value fails
                    // the same way as an empty one. A value that is not a string makes the cast
                    // throw, which the catch turns into ERROR_INVALID_OPERATION.
                    string str_cpu_name = (string)lm.GetValue("ProcessorNameString", "");
                    if (!string.IsNullOrEmpty(str_cpu_name))
                    {
                        if (str_cpu_name.ToLower().Contains("intel"))
                        {
                            m_Platform = PLATFORM.Intel;
                        }
                        else if (str_cpu_name.ToLower().Contains("amd"))
                        {
                            m_Platform = PLATFORM.AMD;
                        }
                    }
                    else
                    {
                        ret = ERROR_INVALID_OPERATION;
                    }
                }
                else
                {
                    ret = ERROR_INVALID_OPERATION;
                }
            }
            catch (Exception)
            {
                ret = ERROR_INVALID_OPERATION;
            }
            finally
            {
                // The finally block runs after success and after exceptions, so the key lm holds
                // is closed in both cases.
                if (lm != null)
                {
                    lm.Close();
                }
            }
            return ret;
        }

        /// <summary>
        /// Decodes the board from two fields. Did is the top nibble of LedIdv3, and OpId is bits
        /// 27-29 of LedIdv4. Only the Intel branch assigns a value; Did 8 and unlisted Did or OpId
        /// values return 0 (UnknownMB). Example: LedIdv3 0x60000000 gives Did 6 and LedIdv4
        /// 0x10000000 gives OpId 2, so the result is I_B460.
        /// </summary>
        private uint GetMBID()
        {
            uint Did = 0;
            uint OpId = 0;
            uint MBid = 0;

            Did = LedIdv3 >> 28;
            // The mask keeps three bits, so OpId ranges from 0 to 7. LedFuncSupported reads the
            // same shift without a mask for uChipId.
            OpId = (LedIdv4 >> 27) & 0x0007;

            if (m_Platform == PLATFORM.Intel)
            {
                switch (Did)
                {
                    case 8:
                        break;
                    case 1:
                        MBid = (uint)MBIdentify.I_200Ser;
                        break;
                    case 2:
                        MBid = (uint)MBIdentify.I_X299;
                        break;
                    // Did 3 and Did 6 need OpId to choose among several boards. The other Did
                    // values fix the board on their own.
                    case 3:
                        {
                            switch (OpId)
                            {
                                case 0:
                                    MBid = (uint)MBIdentify.I_B360;
                                    break;
                                case 1:
                                    MBid = (uint)MBIdentify.I_Z370;
                                    break;
                                case 2:
                                    MBid = (uint)MBIdentify.I_H370;
                                    break;
                                case 4:
                                    MBid = (uint)MBIdentify.I_H310;
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                    case 4:
                        MBid = (uint)MBIdentify.I_Z390;
                        break;
                    case 6:
                        {
                            switch (OpId)
                            {
                                case 0:
                                    MBid = (uint)MBIdentify.I_Z490;
                                    break;
                                case 2:
                                    MBid = (uint)MBIdentify.I_B460;
                                    break;
                                case 3:
                                    MBid = (uint)MBIdentify.I_H410;
                                    break;
                                // OpId 5 and 6 map to the same boards as OpId 2 and 3.
                                case 5:
                                    MBid = (uint)MBIdentify.I_B460;
                                    break;
                                case 6:
                                    MBid = (uint)MBIdentify.I_H410;
                                    break;
                                default:
                                    break;

                            }
                        }
                        break;
                    case 7:
                        MBid = (uint)MBIdentify.I_H510;
                        break;
                    default:
                        break;

                }

            }

            return MBid;
        }

        /// <summary>
        /// Runs after MB_Id and siv_Pid are set. LedFuncSupported first unpacks the ID bit fields,
        /// and a zero result stops here with false. Each siv_Pid branch then asks GetLedCtrlBy for
        /// the chip and returns false for Unknown. For IT8688 it creates mncLedObj and copies
        /// platform, pid, chip id and pin config into it. Any other known chip returns true without
        /// a controller object.
        /// </summary>
        private bool Initial_v4()
        {

            // Must come before GetLedCtrlBy, which reads the LedFuncType set here. It returns 0
            // when LedFuncType is 0 or when the board is not matched under pid 4 or 6.
            if (LedFuncSupported() == 0)
                return false;

            if (siv_Pid == 4)
            {
                LedCtrlBy = GetLedCtrlBy();
                if (LedCtrlBy == LED_CTRL_BY.Unknown)
                {
                    return false;
                }
                else
                {
                    if (LedCtrlBy == LED_CTRL_BY.IT8688)
                    {
                        // The properties are set right after construction. Because mncLedObj is
                        // static, this replaces the controller used by every instance.
                        mncLedObj = new MncLedCtrl();
                        // The enum value goes over as an int: 1 for Intel, 2 for AMD, 0 for
                        // Unknown.
                        mncLedObj.iManufacter = (int)m_Platform;
                        mncLedObj.uPid = siv_Pid;
                        mncLedObj.uChipId = uChipId;
                        mncLedObj.GpioPinConfigType = ioPinConfigType;
                    }
                }
            }
            else if (siv_Pid == 6)
            {
                LedCtrlBy = GetLedCtrlBy();
                if (LedCtrlBy == LED_CTRL_BY.Unknown)
                {
                    return false;
                }
                else
                {
                    if (LedCtrlBy == LED_CTRL_BY.IT8688)
                    {
                        mncLedObj = new MncLedCtrl();
                        mncLedObj.iManufacter = (int)m_Platform;
                        mncLedObj.uPid = siv_Pid;
                        mncLedObj.uChipId = uChipId;
                        mncLedObj.GpioPinConfigType = ioPinConfigType;
                    }
                }
            }
            else if (siv_Pid == 7)
            {
                LedCtrlBy = GetLedCtrlBy();
                if (LedCtrlBy == LED_CTRL_BY.Unknown)
                {
                    return false;
                }
                else
                {
                    if (LedCtrlBy == LED_CTRL_BY.IT8688)
                    {
                        mncLedObj = new MncLedCtrl();
                        mncLedObj.iManufacter = (int)m_Platform;
                        mncLedObj.uPid = siv_Pid;
                        mncLedObj.uChipId = uChipId;
                        mncLedObj.GpioPinConfigType = ioPinConfigType;
                    }
                }
            }
            else if (siv_Pid == 8)
            {
                LedCtrlBy = GetLedCtrlBy();
                if (LedCtrlBy == LED_CTRL_BY.Unknown)
                {
                    return false;
                }
                else
                {
                    if (LedCtrlBy == LED_CTRL_BY.IT8688)
                    {
                        mncLedObj = new MncLedCtrl();
                        mncLedObj.iManufacter = (int)m_Platform;
                        mncLedObj.uPid = siv_Pid;
                        mncLedObj.uChipId = uChipId;
                        mncLedObj.GpioPinConfigType = ioPinConfigType;
                    }
                }
            }

            else if (siv_Pid == 9)
            {
                LedCtrlBy = GetLedCtrlBy();
                if (LedCtrlBy == LED_CTRL_BY.Unknown)
                {
                    return false;
                }
                else
                {
                    if (LedCtrlBy == LED_CTRL_BY.IT8688)
                    {
                        mncLedObj = new MncLedCtrl();
                        mncLedObj.iManufacter = (int)m_Platform;
                        mncLedObj.uPid = siv_Pid;
                        mncLedObj.uChipId = uChipId;
                        mncLedObj.GpioPinConfigType = ioPinConfigType;
                    }
                }
            }

            else if (siv_Pid == 10)
            {
                LedCtrlBy = GetLedCtrlBy();
                if (LedCtrlBy == LED_CTRL_BY.Unknown)
                {
                    return false;
                }
                else
                {
                    if (LedCtrlBy == LED_CTRL_BY.IT8688)
                    {
                        mncLedObj = new MncLedCtrl();
                        mncLedObj.iManufacter = (int)m_Platform;
                        mncLedObj.uPid = siv_Pid;
                        mncLedObj.uChipId = uChipId;
                        mncLedObj.GpioPinConfigType = ioPinConfigType;
                    }
                }
            }

            else
            {
                LedCtrlBy = GetLedCtrlBy();
                if (LedCtrlBy == LED_CTRL_BY.Unknown)
                {
                    return false;
                }
                else
                {
                    if (LedCtrlBy == LED_CTRL_BY.IT8688)
                    {
                        mncLedObj = new MncLedCtrl();
                        mncLedObj.iManufacter = (int)m_Platform;
                        mncLedObj.uPid = siv_Pid;
                        mncLedObj.uChipId = uChipId;
                        mncLedObj.GpioPinConfigType = ioPinConfigType;
                    }
                }
            }
           

            return true;
        }

        /// <summary>
        /// Unpacks LedIdv4 into four fields and selects monoPaltform. Worked example: LedIdv4
        /// 0x08510000 gives uChipId 1 (&gt;&gt;27), ModelType 0 ((&gt;&gt;24)&amp;7), LedFuncType 5
        /// ((&gt;&gt;20)&amp;0xF) and ioPinConfigType 1 ((&gt;&gt;16)&amp;0xF). Under siv_Pid 4 or
        /// 6 an unlisted MB_Id returns 0 at once. Otherwise the result is LedFuncType, which is
        /// also 0 when that nibble is 0.
        /// </summary>
        private uint LedFuncSupported()
        {
            // These four assignments come before any early return, so the fields are filled even
            // when 0 is returned.
            uChipId = LedIdv4 >> 27;
            LedFuncType = (LedIdv4 >> 20) & 0x0F;
            ModelType = (LedIdv4 >> 24) & 0x07;
            ioPinConfigType = (LedIdv4 >> 16) & 0x0F;

            if (siv_Pid == 4)
            {
                switch (MB_Id)
                {
                    case MBIdentify.I_Z370:
                    case MBIdentify.I_Z390:
                        {
              
                            // Only LedFuncType 4, 5 or 6 changes monoPaltform here. Other values
                            // leave it as it was and still return LedFuncType.
                            if (LedFuncType <= 6)
                            {

                                if (LedFuncType > 3 && LedFuncType < 7)
                                {
                                    monoPaltform = MonocPlatform.I_Z390_Mono_IT8688;
                                }
  
                            }
                        }
                        break;
                    case MBIdentify.A_X570:
                        {


                            {
                                // For A_X570 only LedFuncType 11 sets the platform value.
                                if (LedFuncType == 11)
                                {
                                    monoPaltform = MonocPlatform.A_X570_Mono_IT8688;

                                }
                            }
                        }
                        break;

                    default:
                        return 0;

                }
            }
            else if (siv_Pid == 6)
            {
                // Under pid 6 only I_Z490, I_B460 and I_H410 continue. Any other MB_Id, I_H510
                // included, returns 0.
                switch (MB_Id)
                {
                  
                    case MBIdentify.I_Z490:
                        {


                            {
                                if (LedFuncType == 1)
                                {
                                    monoPaltform = MonocPlatform.I_Z390_Mono_IT8688;

                                }
                            }
                        }
                        break;
                    case MBIdentify.I_B460:
                        {


                            {
                                if (1 == LedFuncType)
                                {
                                    monoPaltform = MonocPlatform.I_Z390_Mono_IT8688;
                                }
                                else if ((1 < LedFuncType) && (6 > LedFuncType))
                                {
                                    monoPaltform = MonocPlatform.I_Z390_Mono_IT8688;
                                }

                            }
                        }
                        break;
                    case MBIdentify.I_H410:
                        {


                            {
                                if (LedFuncType == 3)
                                {
                                    monoPaltform = MonocPlatform.I_Z390_Mono_IT8688;

                                }
                                else if (LedFuncType == 1)
                                {
                                    monoPaltform = MonocPlatform.I_Z390_Mono_IT8688;

                                }
                                else if (LedFuncType == 4)
                                {
                                    monoPaltform = MonocPlatform.I_Z390_Mono_IT8688;

                                }
                            }
                        }
                        break;
                    default:
                        return 0;

                }
            }
            else if (siv_Pid == 7)
            {
                // Pids 7 through 10, and any pid other than 4 or 6, skip the board check. They set
                // the same platform value, so the result depends only on LedFuncType.
                monoPaltform = MonocPlatform.I_Z390_Mono_IT8688;
            }
            else if (siv_Pid == 8)
            {
                monoPaltform = MonocPlatform.I_Z390_Mono_IT8688;
            }
            else if (siv_Pid == 9)
            {
                monoPaltform = MonocPlatform.I_Z390_Mono_IT8688;
            }
            else if (siv_Pid == 10)
            {
                monoPaltform = MonocPlatform.I_Z390_Mono_IT8688;
            }
            else
            {
                monoPaltform = MonocPlatform.I_Z390_Mono_IT8688;
            }

            return LedFuncType;
        }

        /// <summary>
        /// Chooses the controller chip from siv_Pid, MB_Id and the LedFuncType that
        /// LedFuncSupported has already set. Any pid other than 4 or 6 gets IT8688. Under pid 4,
        /// boards other than X570 map LedFuncType by range: 1-3 CannonLake_PCH, 4-6 IT8688, 7 and
        /// up IT8297, and 0 Unknown. For example, type 5 yields IT8688. Under pid 6 each board
        /// accepts its own types, and anything else stays Unknown, which makes Initial_v4 return
        /// false.
        /// </summary>
        private LedControl.LED_CTRL_BY GetLedCtrlBy()
        {
            LED_CTRL_BY ret = LED_CTRL_BY.Unknown;

            switch (siv_Pid)
            {

                case 4://z370-z390
                    {
                        if (MB_Id == MBIdentify.A_X570)
                        {
                            if (LedFuncType == 11)
                                ret = LED_CTRL_BY.IT8688;
                        }
                        else
                        {
                            // LedFuncType is a 4-bit field, so the first test sends values 7
                            // through 15 to IT8297.
                            if (LedFuncType > 6)
                                ret = LED_CTRL_BY.IT8297;
                            else if (LedFuncType > 3 && LedFuncType < 7)
                                ret = LED_CTRL_BY.IT8688;
                            else if (LedFuncType > 0 && LedFuncType < 4)
                                ret = LED_CTRL_BY.CannonLake_PCH;
                        }
                    }
                    break;
                case 6://b460
                    {
                        // Accepted types under pid 6: I_Z490 needs 1, I_B460 needs 2-5, and I_H410
                        // needs 1, 3 or 4. Any other board leaves the result Unknown.
                        if (MB_Id == MBIdentify.I_Z490)
                        {
                            if (LedFuncType == 1)
                            {
                                ret = LED_CTRL_BY.IT8688;
                            }
                        }
                        else if (MB_Id == MBIdentify.I_B460)
                        {


                            {
                                if (1 < LedFuncType && LedFuncType < 6)
                                {
                                    ret = LED_CTRL_BY.IT8688;
                                }
                            }
                        }
                        else if (MB_Id == MBIdentify.I_H410)
                        {
                            if (LedFuncType == 3)
                            {
                                ret = LED_CTRL_BY.IT8688;
                            }
                            else if (LedFuncType == 1)
                            {
                                ret = LED_CTRL_BY.IT8688;
                            }
                            else if (LedFuncType == 4)
                            {
                                ret = LED_CTRL_BY.IT8688;
                            }
                        }
                    }
                    break;
                default:
                    // This branch checks neither MB_Id nor LedFuncType, so pids 7 through 10
                    // always get IT8688 here.
                    ret = LED_CTRL_BY.IT8688;
                    break;
            }

            return ret;
        }
    }

}
