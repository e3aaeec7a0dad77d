/*
 * Drives the Ione keyboard chip over HID. configKeyboard must run first: it opens the first device
 * whose info reply marks it as Ione, and every other call uses that handle. Lighting changes are a
 * read-modify-write of the whole 128-byte profile, kept in a field between GetProfileInfo and
 * UpdateProfileInfo, so the byte getter and setter act only on the last copy read.
 */
using System;
using KeyboardHid;

namespace KeyboardModel
{
    /// <summary>
    /// The Ione keyboard chip. Its lighting lives in a 128-byte profile that is read whole (GetProfileInfo),
    /// changed byte by byte and written back whole (UpdateProfileInfo). Byte 10 is the light type and byte 12
    /// the brightness; each light type keeps its speed, colour, direction and mode at its own offsets.
    /// </summary>
    public class IoneKeyBoard
    {
        private const ushort VendorId = 0x0414;
        private static readonly ushort[] KeyboardIds = { 0x7A44, 0x7A3A, 0x7A45, 0x7A5A, 0x7A41, 0x8001, 0x8002, 0x8003, 0x8004, 0x8005, 0x8006, 0x8007, 0x8008, 0x8009 };
        private const byte CmdVersion = 0x00, CmdInfo = 0x01, CmdProfile = 0x20;
        private const int ProfileSize = 128, BrightnessOffset = 12;

        // Offsets by light type (0-17); -1 where the type has none.
        private static readonly int[] SpeedOffset = { -1, 17, 22, 24, 29, 34, 39, 40, 45, 50, 56, 61, 67, 72, 81, 90, 91, 99 };
        /// <summary>
        /// Each colour entry is the red byte, with green and blue at the next two offsets; e.g.
        /// myMix (3) stores RGB at 26, 27 and 28.
        /// </summary>
        private static readonly int[] ColorOffset = { 14, 19, -1, 26, 31, 36, -1, 42, 47, 53, 58, 64, 69, 75, 83, -1, 93, 102 };

        private HidDevice keyboard;
        private byte[] profile = new byte[ProfileSize];

        public string Version { get; set; } = string.Empty;

        /// <summary>
        /// Clears the handle, then tries each product id in order and keeps the first device that
        /// opens and answers the info query with kind 3; with no match the handle stays null.
        /// </summary>
        public void configKeyboard()
        {
            keyboard = null;
            foreach (ushort id in KeyboardIds)
            {
                HidDevice device = HidDevice.Open(VendorId, id);
                if (device != null && Query(device, CmdInfo)[2] == 3)
                {
                    keyboard = device;
                    return;
                }
            }
        }

        public bool isExistKeyBoard() { return keyboard != null; }

        private static byte[] Query(HidDevice device, byte command)
        {
            // The 9-byte feature report carries the command with 0x80 set to mark a query, and the
            // reply overwrites the same buffer.
            byte[] report = new byte[9];
            report[0] = (byte)(command | 0x80);
            device.GetFeature(report);
            return report;
        }

        /// <summary>Reads the firmware version into Version as "major.minor".</summary>
        public void TriggerGetIoneVersion()
        {
            byte[] reply = Query(keyboard, CmdVersion);
            // Major is printed as hex and minor as decimal, so reply bytes 0x10 and 5 give "10.5".
            Version = reply[2].ToString("X") + "." + reply[3].ToString();
        }

        public void GetProfileInfo()
        {
            // The command byte and a zero byte come before the profile, so the profile is copied
            // from offset 2.
            byte[] data = new byte[ProfileSize + 2];
            data[0] = CmdProfile | 0x80;
            keyboard.Read(data);
            // A fresh array replaces the old copy, so earlier edits that were not sent are
            // dropped.
            profile = new byte[ProfileSize];
            Array.Copy(data, 2, profile, 0, ProfileSize);
        }

        /// <summary>
        /// No range check: the index must be 0 to 127 or the array access throws.
        /// </summary>
        public int getByteFromProfileInfo(int index) { return profile[index]; }
        public void setByteIntoProfileInfo(int index, byte value) { profile[index] = value; }

        public void UpdateProfileInfo()
        {
            byte[] data = new byte[ProfileSize + 2];
            data[0] = CmdProfile;
            Array.Copy(profile, 0, data, 2, ProfileSize);
            keyboard.Write(data);
        }

        /// <summary>Makes the type current and stores its brightness, speed, colour, direction and mode.</summary>
        public void ChangeLightEffect_Details(IoneLightType type, byte red, byte green, byte blue, byte brightness, byte speed, byte direction, byte mode)
        {
            // Reads the current profile first, so the settings of the other light types survive
            // the write at the end.
            GetProfileInfo();
            int t = (int)type;
            profile[(int)Ione_ProfileInfo.myLightType] = (byte)t;
            profile[BrightnessOffset] = brightness;
            // The length check covers casts beyond the tables, and a -1 entry means the type has
            // no such byte, e.g. Neon (0) has no speed.
            if (t < SpeedOffset.Length && SpeedOffset[t] >= 0) profile[SpeedOffset[t]] = speed;
            if (t < ColorOffset.Length && ColorOffset[t] >= 0)
            {
                profile[ColorOffset[t]] = red;
                profile[ColorOffset[t] + 1] = green;
                profile[ColorOffset[t] + 2] = blue;
            }
            switch (type)
            {
                // Only types with a direction or mode offset use those arguments; the others
                // ignore them.
                case IoneLightType.myBreath: profile[(int)Ione_ProfileInfo.myBreathStyle] = direction; break;
                case IoneLightType.myWave: profile[(int)Ione_ProfileInfo.myWaveMode] = mode; break;
                case IoneLightType.myMix:
                    profile[(int)Ione_ProfileInfo.myMixModeExtention] = direction;
                    profile[(int)Ione_ProfileInfo.myMixMode] = mode;
                    break;
                case IoneLightType.myRipple: profile[(int)Ione_ProfileInfo.myRippleMode] = mode; break;
                case IoneLightType.myRaindrop: profile[(int)Ione_ProfileInfo.myRaindropDirection] = direction; break;
                case IoneLightType.myCaltrop: profile[(int)Ione_ProfileInfo.myCaltropMode] = mode; break;
                case IoneLightType.myWander:
                    profile[(int)Ione_ProfileInfo.myWanderDirection] = direction;
                    profile[(int)Ione_ProfileInfo.myWanderMode] = mode;
                    break;
                case IoneLightType.myDoubleSpark: profile[(int)Ione_ProfileInfo.myDoubleSparkDirection] = direction; break;
            }
            UpdateProfileInfo();
        }
    }
}
