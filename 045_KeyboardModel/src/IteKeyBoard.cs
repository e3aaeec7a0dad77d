/*
 * Drives the ITE keyboard and a second HID device that carries the light bar, strip and logo.
 * configKeyboard must run first and opens one device from each product id list; every call then
 * goes to one of those handles, and a null handle makes sends and queries do nothing. Short
 * commands travel through Send and Query as feature reports, while picture matrices, the key
 * matrix and macros move as longer blocks through WriteBlock and ReadBlock. Query results land in
 * shared buffers that the caller reads straight after, so a later query replaces an earlier reply.
 */
using System;
using System.Text;
using System.Threading;
using KeyboardHid;

namespace KeyboardModel
{
    /// <summary>
    /// The ITE keyboard chip and the light bar, strip and logo behind the second HID device. Each command is
    /// a 9-byte feature report: byte 0 the command, byte 1 its selector (area, zone, slot), then the values.
    /// A query is the same command with 0x80 set; its reply stays in the buffer that GetByteInBuffer reads,
    /// or, for the effect queries, in the array that GetByteInByteArray reads (effect, speed, brightness,
    /// colour, direction in bytes 3-7). Matrices and macros travel as blocks in output and input reports.
    /// </summary>
    public class IteKeyBoard
    {
        private const ushort VendorId = 0x0414;
        private static readonly ushort[] KeyboardIds = { 0x7A44, 0x7A3A, 0x7A45, 0x7A5A, 0x7A41, 0x8001, 0x8002, 0x8003, 0x8004, 0x8005, 0x8006, 0x8007, 0x8008, 0x8009 };
        private static readonly ushort[] LightBarIds = { 0x7A42, 0x7A43, 0x7A46, 0x7A5B, 0x8010, 0x8011, 0x8012, 0x8302 };

        private const byte CmdVersion = 0x00, CmdInfo = 0x01, CmdEffect = 0x08, CmdMode = 0x0A, CmdOneMinute = 0x0B,
            CmdMatrixType = 0x0E, CmdZone = 0x10, CmdPicture = 0x12, CmdKeyMatrix = 0x13, CmdCustomColor = 0x14,
            CmdMacro = 0x15;
        /// <summary>
        /// Area selectors go in byte 1 of the effect commands; the logo is area 3 on either device.
        /// </summary>
        private const byte AreaKeyboard = 0, AreaLightBar = 1, AreaStrip = 2, AreaLogo = 3;
        /// <summary>
        /// 126 keys of 4 bytes each, 504 bytes in all.
        /// </summary>
        public const int KeyMatrixSize = 126 * 4;
        public const int MacroSize = 256;

        public FusionLightEffect myLightEffect = FusionLightEffect.Static;
        public FusionLightEffectZoneRgb myLightEffectZoneRgb = FusionLightEffectZoneRgb.Static;

        private HidDevice keyboard;
        private HidDevice lightBar;
        /// <summary>
        /// Holds the last query reply in its first 9 bytes, or a whole macro after
        /// ReadMacroContentFromFW; every query replaces the reference.
        /// </summary>
        private byte[] m_Buffer = new byte[MacroSize];
        /// <summary>
        /// Copy of the last effect reply, kept apart from m_Buffer so that later queries do not
        /// overwrite it.
        /// </summary>
        private readonly byte[] byteArray = new byte[9];
        private byte[] keyMatrix = new byte[KeyMatrixSize];
        /// <summary>
        /// Edited in place key by key and then sent whole, so edits persist across calls until a
        /// load overwrites them.
        /// </summary>
        private readonly byte[] pictureMatrix = new byte[128 * 3];
        private readonly byte[] lightBarPictureMatrix = new byte[64 * 3];

        public void configKeyboard()
        {
            // Unlike the Ione class, this takes the first device that opens without checking its
            // kind; Kind queries it later.
            keyboard = Find(KeyboardIds);
            lightBar = Find(LightBarIds);
        }

        private static HidDevice Find(ushort[] ids)
        {
            foreach (ushort id in ids)
            {
                HidDevice device = HidDevice.Open(VendorId, id);
                if (device != null) return device;
            }
            return null;
        }

        /// <summary>The keyboard's kind byte: 0 per-key RGB, 1 zone RGB, 2 all white, 3 an Ione chip.</summary>
        private int Kind()
        {
            // Returns -1 when the query fails or no keyboard was found, otherwise reply byte 2.
            return Query(keyboard, CmdInfo, 0) ? m_Buffer[2] : -1;
        }

        /// <summary>
        /// Each check sends a fresh info query; kind 3 counts as no ITE keyboard, since that chip
        /// is the Ione one.
        /// </summary>
        public bool isExistKeyBoard() { int kind = Kind(); return kind >= 0 && kind != 3; }
        public bool isExistZoneRgb() { return Kind() == 1; }
        public bool isExistAllWhiteKeyboard() { return Kind() == 2; }
        public bool checkLightBar() { return lightBar != null; }

        private static bool Send(HidDevice device, params byte[] values)
        {
            byte[] report = new byte[9];
            // Values beyond 9 bytes are cut off and missing ones stay zero; e.g. SetKeyboardMode
            // sends 0A 00 mode followed by six zeros.
            Array.Copy(values, report, Math.Min(values.Length, report.Length));
            // A null device returns false without sending.
            return device != null && device.SetFeature(report);
        }

        private bool Query(HidDevice device, byte command, byte selector)
        {
            // A new zeroed buffer every time, so a failed or skipped query leaves zeros instead of
            // the previous reply, and only the first 9 bytes get filled.
            m_Buffer = new byte[MacroSize];
            if (device == null) return false;
            byte[] report = new byte[9];
            report[0] = (byte)(command | 0x80);
            report[1] = selector;
            bool ok = device.GetFeature(report);
            // The reply is copied even when GetFeature fails.
            Array.Copy(report, m_Buffer, report.Length);
            return ok;
        }

        private void QueryEffect(HidDevice device, byte area)
        {
            Query(device, CmdEffect, area);
            // Takes a snapshot of the 9-byte reply, so the effect values survive the next query.
            Array.Copy(m_Buffer, byteArray, byteArray.Length);
        }

        /// <summary>
        /// No range check; after a plain query only indexes 0 to 8 hold data.
        /// </summary>
        public byte GetByteInBuffer(int index) { return m_Buffer[index]; }
        public byte GetByteInByteArray(int index) { return byteArray[index]; }

        public void GetFirmwareVersion() { Query(keyboard, CmdVersion, 0); }
        public void GetLightBarFirmwareVersion() { Query(lightBar, CmdVersion, 0); }
        /// <summary>
        /// Ids are formatted as four upper-case hex digits, or empty when no device was opened.
        /// </summary>
        public string GetProductId() { return keyboard == null ? string.Empty : keyboard.ProductId.ToString("X4"); }
        public string GetVendorId() { return keyboard == null ? string.Empty : keyboard.VendorId.ToString("X4"); }
        public string GetProductId2() { return lightBar == null ? string.Empty : lightBar.ProductId.ToString("X4"); }
        public string GetVendorId2() { return lightBar == null ? string.Empty : lightBar.VendorId.ToString("X4"); }
        public nint GetKeyboardHandle() { return keyboard == null ? 0 : keyboard.Handle; }
        public nint GetLightbarHandle() { return lightBar == null ? 0 : lightBar.Handle; }

        public void SetKeyboardMode(byte mode) { Send(keyboard, CmdMode, 0, mode); }
        public void GetKeyboardMode() { Query(keyboard, CmdMode, 0); }
        public void SetKeyboardBackLightOneMinuteMode(byte onOff) { Send(keyboard, CmdOneMinute, 0, onOff); }
        public void SetLightBarBackLightOneMinuteMode(byte onOff) { Send(lightBar, CmdOneMinute, 0, onOff); }
        public void GetKeyboardModePowerOnOff() { Query(keyboard, CmdOneMinute, 0); }

        public void SetLightEffect(byte type, byte speed, byte brightness, byte color, byte direction)
        {
            // Byte 2, the sync flag of the other setters, is always 0 here, so type lands in byte
            // 3.
            Send(keyboard, CmdEffect, AreaKeyboard, 0, type, speed, brightness, color, direction);
        }

        public void SetLightEffect_Kb(byte type, byte speed, byte brightness, byte color, byte direction, byte synch)
        {
            // Drops the send result of the returning variant.
            SetLightEffect_Kb_ReturnTrueFalse(type, speed, brightness, color, direction, synch);
        }

        public bool SetLightEffect_Kb_ReturnTrueFalse(byte type, byte speed, byte brightness, byte color, byte direction, byte synch)
        {
            return Send(keyboard, CmdEffect, AreaKeyboard, synch, type, speed, brightness, color, direction);
        }

        public void SetLightEffect_LightBar(byte type, byte speed, byte brightness, byte color, byte direction, byte synch)
        {
            // The light bar and strip share the second device and differ only in the area byte.
            Send(lightBar, CmdEffect, AreaLightBar, synch, type, speed, brightness, color, direction);
        }

        public void SetLightEffect_Strip(byte type, byte speed, byte brightness, byte color, byte direction, byte synch)
        {
            Send(lightBar, CmdEffect, AreaStrip, synch, type, speed, brightness, color, direction);
        }

        public void SetLightEffect_Logo(byte type, byte speed, byte brightness, byte color, byte direction, byte synch)
        {
            Send(keyboard, CmdEffect, AreaLogo, synch, type, speed, brightness, color, direction);
        }

        /// <summary>The logo of the models whose second device is the logo (8302) sits on that device.</summary>
        public void SetLightEffect_Logo_Master18(byte type, byte speed, byte brightness, byte color, byte direction, byte synch)
        {
            Send(lightBar, CmdEffect, AreaLogo, synch, type, speed, brightness, color, direction);
        }

        public void GetLightEffect() { QueryEffect(keyboard, AreaKeyboard); }
        /// <summary>
        /// Same query as GetLightEffect; the zone keyboard also reports on area 0.
        /// </summary>
        public void GetLightEffectZoneRgb() { QueryEffect(keyboard, AreaKeyboard); }
        public void GetLogoEffectZoneRgb() { QueryEffect(keyboard, AreaLogo); }
        public void GetLightBarEffect() { QueryEffect(lightBar, AreaLightBar); }
        public void GetLightBarEffect_strip() { QueryEffect(lightBar, AreaStrip); }
        public void GetLightBarEffect_stripM18() { QueryEffect(lightBar, AreaStrip); }
        public void GetLightBarEffect_Peripherals() { QueryEffect(lightBar, AreaLightBar); }

        /// <summary>
        /// The zone index is truncated to a byte, so values above 255 wrap.
        /// </summary>
        public void GetRgbZoneInfo(int zone) { Query(keyboard, CmdZone, (byte)zone); }

        public void SetZoneColors(int zone, int red, int green, int blue, int brightness)
        {
            // Byte 2 is zero, then RGB and brightness fill bytes 3 to 6; the ints are truncated to
            // bytes, e.g. 300 becomes 44.
            Send(keyboard, CmdZone, (byte)zone, 0, (byte)red, (byte)green, (byte)blue, (byte)brightness);
        }

        public void SetZoneColorsLightBar(int red, int green, int blue) { Send(lightBar, CmdZone, 0, 0, (byte)red, (byte)green, (byte)blue); }
        /// <summary>
        /// Same layout as SetZoneColorsLightBar, with selector 1 instead of 0.
        /// </summary>
        public void SetZoneColorsLightBar_Nb(int red, int green, int blue) { Send(lightBar, CmdZone, 1, 0, (byte)red, (byte)green, (byte)blue); }

        // Custom colours: byte 1 the area, byte 2 the model family (0, M18 1, M18a 2, M16 3), bytes 3-5 RGB.
        public void SetKbCustomColor(byte red, byte green, byte blue) { Send(keyboard, CmdCustomColor, 0, 0, red, green, blue); }
        public void SetLightbarCustomColor(byte red, byte green, byte blue) { Send(lightBar, CmdCustomColor, 0, 0, red, green, blue); }
        public void SetKbCustomColorM18(byte area, byte red, byte green, byte blue) { Send(keyboard, CmdCustomColor, area, 1, red, green, blue); }
        public void SetKbCustomColorM18a(byte area, byte red, byte green, byte blue) { Send(keyboard, CmdCustomColor, area, 2, red, green, blue); }
        public void SetKbCustomColorM16(byte area, byte red, byte green, byte blue) { Send(keyboard, CmdCustomColor, area, 3, red, green, blue); }
        public void SetLightbarCustomColorM18(byte area, byte red, byte green, byte blue) { Send(lightBar, CmdCustomColor, area, 1, red, green, blue); }
        public void SetLightbarCustomColorM18a(byte area, byte red, byte green, byte blue) { Send(lightBar, CmdCustomColor, area, 2, red, green, blue); }
        public void SetLightbarCustomColorM16(byte area, byte red, byte green, byte blue) { Send(lightBar, CmdCustomColor, area, 3, red, green, blue); }
        public void GetRgbCustomColorsInfo(int area) { Query(keyboard, CmdCustomColor, (byte)area); }
        public void GetRgbCustomColorsInfoLightbar(int area) { Query(lightBar, CmdCustomColor, (byte)area); }

        private static bool WriteBlock(HidDevice device, byte command, byte index, byte[] payload)
        {
            // The command and index come before the payload, so a 384-byte picture becomes a
            // 386-byte report.
            byte[] data = new byte[payload.Length + 2];
            data[0] = command;
            data[1] = index;
            Array.Copy(payload, 0, data, 2, payload.Length);
            // Returns false without writing when the device is null.
            return device != null && device.Write(data);
        }

        private static byte[] ReadBlock(HidDevice device, byte command, byte index, int size)
        {
            byte[] data = new byte[size + 2];
            // Reading uses the query form of the command, with 0x80 set.
            data[0] = (byte)(command | 0x80);
            data[1] = index;
            byte[] payload = new byte[size];
            // If the read fails or there is no device, a zero-filled payload of the requested size
            // is returned.
            if (device != null && device.Read(data)) Array.Copy(data, 2, payload, 0, size);
            return payload;
        }

        // Per-key colours of the custom effects: 128 keys (light bar 64 LEDs) of red, green, blue.
        public void LoadPictureMatrixValue(FusionLightEffect effect)
        {
            // Custom effects map to slots by subtracting 51, e.g. Custom3 (53) reads slot 2.
            ReadBlock(keyboard, CmdPicture, (byte)((int)effect - 51), pictureMatrix.Length).CopyTo(pictureMatrix, 0);
        }

        public void LoadLightBarPictureMatrixValue(FusionLightbarEffect effect)
        {
            // Unlike the keyboard, the light bar uses the effect value itself as the slot index.
            ReadBlock(lightBar, CmdPicture, (byte)effect, lightBarPictureMatrix.Length).CopyTo(lightBarPictureMatrix, 0);
        }

        /// <summary>
        /// Zeroes every light bar colour before per-LED edits.
        /// </summary>
        public void initLightBarPictureMatrix() { Array.Clear(lightBarPictureMatrix, 0, lightBarPictureMatrix.Length); }

        public void modifySingleBtnColor(int index, byte red, byte green, byte blue)
        {
            // Each key takes three consecutive bytes, so key 5 sits at 15 to 17; indexes past 127
            // throw.
            pictureMatrix[index * 3] = red;
            pictureMatrix[index * 3 + 1] = green;
            pictureMatrix[index * 3 + 2] = blue;
        }

        public void modifySingleBtnColorLightBar(int index, byte red, byte green, byte blue)
        {
            // Same layout as the keyboard matrix; valid indexes are 0 to 63.
            lightBarPictureMatrix[index * 3] = red;
            lightBarPictureMatrix[index * 3 + 1] = green;
            lightBarPictureMatrix[index * 3 + 2] = blue;
        }

        /// <summary>
        /// The slot is sent exactly as given, not derived from an effect.
        /// </summary>
        public void SetPictureMatrix2Device(byte slot) { WriteBlock(keyboard, CmdPicture, slot, pictureMatrix); }
        public void SetPictureMatrix2DeviceLightBar(byte slot) { WriteBlock(lightBar, CmdPicture, slot, lightBarPictureMatrix); }

        /// <summary>Waits the given milliseconds before the matrix is sent.</summary>
        public void SetPictureMatrix2DeviceSleepTime(byte slot, int sleep)
        {
            // Blocks the calling thread for the whole wait.
            Thread.Sleep(sleep);
            SetPictureMatrix2Device(slot);
        }

        /// <summary>
        /// Two upper-case hex digits per byte, so the 384-byte matrix gives 768 characters.
        /// </summary>
        public string GetPictureMatrixString() { return ToHex(pictureMatrix); }

        // Key matrix: 126 entries of 4 bytes; an all-zero entry keeps the key's own function.
        public void LoadKeyMatrixValue() { keyMatrix = ReadBlock(keyboard, CmdKeyMatrix, 0, KeyMatrixSize); }
        /// <summary>
        /// Sends the whole cached key matrix; with nothing loaded it is all zeros, which gives
        /// every key back its own function.
        /// </summary>
        public void SetKeyMatrixValue() { WriteBlock(keyboard, CmdKeyMatrix, 0, keyMatrix); }
        public string returnCurrentProfileKeyMatrix() { return ToHex(keyMatrix); }

        public void UpdateMatrixAll(string matrix)
        {
            // Only fills the cache, which SetKeyMatrixValue then sends. The string is parsed in
            // pairs of hex digits: a shorter string leaves the rest zero, a trailing odd digit is
            // ignored and a non-hex pair throws; e.g. "0A" sets byte 0 to 10.
            keyMatrix = new byte[KeyMatrixSize];
            for (int i = 0; i < KeyMatrixSize && i * 2 + 1 < matrix.Length; i++)
            {
                keyMatrix[i] = Convert.ToByte(matrix.Substring(i * 2, 2), 16);
            }
        }

        public void OutputKyeMatrix() { Console.WriteLine(ToHex(keyMatrix)); }

        public void restoreDefaultKeyMatrix()
        {
            // An all-zero matrix is sent, so every key goes back to its own function.
            keyMatrix = new byte[KeyMatrixSize];
            SetKeyMatrixValue();
        }

        /// <summary>Restores the default matrix like restoreDefaultKeyMatrix, then reads it back.</summary>
        public void restoreDefaultKeyMatrixDebug0()
        {
            restoreDefaultKeyMatrix();
            LoadKeyMatrixValue();
        }

        public int getKeyMatrixType()
        {
            // Returns byte 2 of the reply, or 0 when there is no keyboard, because the buffer was
            // just zeroed.
            Query(keyboard, CmdMatrixType, 0);
            return m_Buffer[2];
        }

        /// <summary>Reads a macro slot into the buffer that GetByteInBuffer reads.</summary>
        public void ReadMacroContentFromFW(int slot) { m_Buffer = ReadBlock(keyboard, CmdMacro, (byte)slot, MacroSize); }

        /// <summary>Writes a macro given as hex digits ("000101E2...") into a slot.</summary>
        public void SetMacroContentToFW(int slot, string content)
        {
            // Parsed like UpdateMatrixAll, two hex digits per byte with missing bytes left zero,
            // and the whole 256-byte slot is always written.
            byte[] macro = new byte[MacroSize];
            for (int i = 0; i < MacroSize && i * 2 + 1 < content.Length; i++)
            {
                macro[i] = Convert.ToByte(content.Substring(i * 2, 2), 16);
            }
            WriteBlock(keyboard, CmdMacro, (byte)slot, macro);
        }

        private static string ToHex(byte[] bytes)
        {
            StringBuilder text = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes) text.Append(b.ToString("X2"));
            return text.ToString();
        }
    }
}
