/*
 * Keeps per-mode settings as registry values under the regPath subkey and turns them into
 * four-integer arrays. Each …KeyAry reader returns the stored value when it passes a format check;
 * otherwise it calls its …KeyLogicAry builder. The builder composes a four-field underscore string
 * from the keyboard and bPantone flags in ComData, stores it through WriteKey and parses it with
 * AryConverter. BoostKey, AutoEnableKey, AiMode and AiModeDc read DWORD values and create them
 * with a default when missing. The [Obsolete] members store a four-character form without
 * separators, and they and the array readers other than DcKeyAry each regenerate a value stored in
 * the other's form.
 */
using System;
using System.Linq;
using System.Windows;

using static ComHeader.ComData;

namespace ucNotebook.Helper
{
    public class BoostRecord
    {
        /// <summary>
        /// Length of every array AryConverter returns: stored fields past the fourth are ignored,
        /// and missing ones stay 0.
        /// </summary>
        static int KeySize = 4;

        /// <summary>
        /// Maps mode 0–7 to a value name and stores key as REG_SZ, and any other mode returns
        /// without writing. The numbers match the WriteKey calls in the builders, e.g.
        /// DcKeyLogicAry passes 7 for Dckey. Failures are swallowed by wKey, so a missing subkey
        /// leaves the registry unchanged and raises no error.
        /// </summary>
        public static void WriteKey(int mode, string key)
        {
            switch (mode)
            {
                case 0: // write default key
                    RegiRdWt.wKey(regPath, "Dkey", key, Microsoft.Win32.RegistryValueKind.String);
                    break;
                case 1: // write creator key
                    RegiRdWt.wKey(regPath, "Ckey", key, Microsoft.Win32.RegistryValueKind.String);
                    break;
                case 2: // write turbo key
                    RegiRdWt.wKey(regPath, "Tkey", key, Microsoft.Win32.RegistryValueKind.String);
                    break;
                case 3: // write gaming key
                    RegiRdWt.wKey(regPath, "Gkey", key, Microsoft.Win32.RegistryValueKind.String);
                    break;
                case 4: // write battery key
                    RegiRdWt.wKey(regPath, "Bkey", key, Microsoft.Win32.RegistryValueKind.String);
                    break;
                case 5: // write meeting key
                    RegiRdWt.wKey(regPath, "Mkey", key, Microsoft.Win32.RegistryValueKind.String);
                    break;
                case 6: // write saving key
                    RegiRdWt.wKey(regPath, "Skey", key, Microsoft.Win32.RegistryValueKind.String);
                    break;
                case 7: // write dc mode key
                    RegiRdWt.wKey(regPath, "Dckey", key, Microsoft.Win32.RegistryValueKind.String);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Returns true only when the Boost DWORD holds exactly 1. A missing value is created as 0
        /// and reported as false on that call. A missing subkey also gives false, since KeyExist
        /// returns false and wKey swallows the failed write.
        /// </summary>
        public static bool BoostKey()
        {
            bool bKeyBoost = false;

            if (!RegiRdWt.KeyExist(regPath, "Boost"))
            {
                RegiRdWt.wKey(regPath, "Boost", 0, Microsoft.Win32.RegistryValueKind.DWord);
            }
            else
            {
                // gKeyI uses Convert.ToInt32, so a REG_SZ "1" also counts as on, while other text
                // throws FormatException.
                bKeyBoost = RegiRdWt.gKeyI(regPath, "Boost") == 1;
            }

            return bKeyBoost;
        }

        /// <summary>
        /// Mirror of BoostKey with the opposite default: a missing AutoEnabled value is created as
        /// 1 and true is returned. An existing value is true only when it equals 1, so a stored 2
        /// reads as false.
        /// </summary>
        public static bool AutoEnableKey()
        {
            bool bAutoEnabled = true;

            if (!RegiRdWt.KeyExist(regPath, "AutoEnabled"))
            {
                RegiRdWt.wKey(regPath, "AutoEnabled", 1, Microsoft.Win32.RegistryValueKind.DWord);
            }
            else
            {
                bAutoEnabled = RegiRdWt.gKeyI(regPath, "AutoEnabled") == 1;
            }

            return bAutoEnabled;
        }

        /// <summary>
        /// Reads the AiMode DWORD, creating it as 0 when missing. AiModeDc uses the same value, and
        /// each method replaces the other's default. AiModeDc writes 7, a later AiMode call
        /// rewrites it to 0, and the next AiModeDc turns that 0 back into 7.
        /// </summary>
        public static int AiMode()
        {
            int mode = 0;

            if (!RegiRdWt.KeyExist(regPath, "AiMode"))
            {
                RegiRdWt.wKey(regPath, "AiMode", 0, Microsoft.Win32.RegistryValueKind.DWord);
            }
            else
            {
                mode = RegiRdWt.gKeyI(regPath, "AiMode");
                // The mode of record is MB only, attach the dc mode(+7).Do record again
                if (mode == 7)
                {
                    mode = 0;
                    RegiRdWt.wKey(regPath, "AiMode", mode, Microsoft.Win32.RegistryValueKind.DWord);
                }
            }

            return mode;
        }
        /// <summary>
        /// DC counterpart of AiMode: it creates the value as 7 when missing and turns a stored 0
        /// into 7. Values other than 0 and 7 pass through unchanged in both methods, e.g. a stored
        /// 3 is returned as 3 by either.
        /// </summary>
        public static int AiModeDc()
        {
            int mode = 7;

            if (!RegiRdWt.KeyExist(regPath, "AiMode"))
            {
                RegiRdWt.wKey(regPath, "AiMode", 7, Microsoft.Win32.RegistryValueKind.DWord);
            }
            else
            {
                mode = RegiRdWt.gKeyI(regPath, "AiMode");
                // The mode of record is DC only, attach the mb mode(+0).Do record again
                if (mode == 0)
                {
                    mode = 7;
                    RegiRdWt.wKey(regPath, "AiMode", mode, Microsoft.Win32.RegistryValueKind.DWord);
                }
            }

            return mode;
        }

        /// <summary>
        /// Splits on '_' and parses each field as hexadecimal into the slot matching its position.
        /// An empty field leaves its slot 0 but still advances the position. Example: "2_A_4_1"
        /// gives {2, 10, 4, 1}, "1_2" gives {1, 2, 0, 0}, and "1_2_3_4_5" drops the 5. A non-hex
        /// field throws FormatException, and null input throws NullReferenceException at Split.
        /// </summary>
        private static int[] AryConverter(string val)
        {
            int[] aryVal = new int[KeySize];
            int count = 0;

            foreach (var val2 in val.Split('_'))
            {
                if (val2 != null && val2 != "")
                {
                    aryVal[count] = Convert.ToInt32(val2, 16);
                }
                // The check comes after the store, so the fourth field is written before breaking.
                // Without it a fifth field would index past the four-slot array.
                if (count == KeySize - 1)
                {
                    break;
                }
                count++;
            }
            return aryVal;
        }

        /// <summary>
        /// With val 0 it returns the stored Dkey when the value passes the check below, and
        /// otherwise rebuilds and stores it. With val 1 it always rebuilds and overwrites Dkey. Any
        /// other val returns {0, 0, 0, 0} without touching the registry.
        /// </summary>
        public static int[] DefaultKeyAry(int val)
        {
            int[] key = new int[KeySize];

            switch (val)
            {
                case 0:
                    if (!RegiRdWt.KeyExist(regPath, "Dkey"))
                    {
                        key = DefaultKeyLogicAry(true);
                    }
                    else
                    {
                        // KeyExist has just confirmed the value, so KeyValue returns its text
                        // rather than null. A DWORD stored under Dkey becomes decimal digits with
                        // no underscore and is rebuilt below.
                        string vKey = RegiRdWt.KeyValue(regPath, "Dkey");
                        string[] ary = vKey.Split('_');

                        // Convert.ToInt32 with base 16 throws on a minus sign, so a value
                        // containing "-" is rebuilt instead of parsed. An empty field, as in
                        // "1__0_1" or a trailing underscore, is rebuilt too, although AryConverter
                        // would read it as 0, and so is a value with no underscore, such as the
                        // older four-character form.
                        if (ary.Length == 1 || ary.Contains("") || Array.Exists(ary, x => x.Contains("-")))
                        {
                            key = DefaultKeyLogicAry(true);
                        }
                        else
                        {
                            key = AryConverter(vKey);
                        }
                    }
                    break;

                case 1:
                    key = DefaultKeyLogicAry(true);
                    break;
            }

            return key;
        }
        /// <summary>
        /// Builds fan_modeStatus_bat_1 from ComData flags. fan is 1 only when the keyboard is not
        /// OnlyWhite and bPantone is set. modeStatus is hex 64 for OnlyWhite or ThreeZoneKb
        /// keyboards, and bat is the inverse of bPantone. Example: ThreeZoneKb with bPantone gives
        /// "1_64_0_1", parsed as {1, 100, 0, 1}. With write false only the array is computed and
        /// Dkey is left as it is.
        /// </summary>
        public static int[] DefaultKeyLogicAry(bool write)
        {
            string fan = null;
            if (ComHeader.ComData.KeyboardValue.OnlyWhite)
            {
                fan = "0";
            }
            else
            {
                fan = ComHeader.ComData.bPantone ? "1" : "0";
            }

            string modeStatus = null;
            if (ComHeader.ComData.KeyboardValue.OnlyWhite || ComHeader.ComData.KeyboardValue.ThreeZoneKb)
            {
                modeStatus = "64";
            }
            else
            {
                modeStatus = "0";
            }

            string bat = ComHeader.ComData.bPantone ? "0" : "1";
            // The registry keeps the hex text, so the stored Dkey shows "64" while the returned
            // array holds 100.
            string val = fan + "_" + modeStatus + "_" + bat + "_" + "1";

            if(write)
            {
                WriteKey(0, val);
            }

            return AryConverter(val);
        }

        /// <summary>
        /// Follows the same pattern as DefaultKeyAry for Dckey, but without the single-field check.
        /// A stored value with no underscore is parsed rather than rebuilt, so "1E" gives {30, 0,
        /// 0, 0}. A value with an empty field or a minus sign is still rebuilt.
        /// </summary>
        public static int[] DcKeyAry(int val)
        {
            int[] key = new int[KeySize];

            switch (val)
            {
                case 0:
                    if (!RegiRdWt.KeyExist(regPath, "Dckey"))
                    {
                        key = DcKeyLogicAry(true);
                    }
                    else
                    {
                        string vKey = RegiRdWt.KeyValue(regPath, "Dckey");
                        string[] ary = vKey.Split('_');

                        if (ary.Contains("") || Array.Exists(ary, x => x.Contains("-")))
                        {
                            key = DcKeyLogicAry(true);
                        }
                        else
                        {
                            key = AryConverter(vKey);
                        }
                    }
                    break;

                case 1:
                    key = DcKeyLogicAry(true);
                    break;
            }

            return key;
        }
        /// <summary>
        /// Uses the same fan and bat rules as DefaultKeyLogicAry, while modeStatus is hex 1E or 7
        /// and the result goes to Dckey through WriteKey mode 7. Example: an OnlyWhite keyboard
        /// without bPantone gives "0_1E_1_1", parsed as {0, 30, 1, 1}.
        /// </summary>
        public static int[] DcKeyLogicAry(bool write)
        {
            string fan = null;
            if (ComHeader.ComData.KeyboardValue.OnlyWhite)
            {
                fan = "0";
            }
            else
            {
                fan = ComHeader.ComData.bPantone ? "1" : "0";
            }

            string modeStatus = null;
            if (ComHeader.ComData.KeyboardValue.OnlyWhite || ComHeader.ComData.KeyboardValue.ThreeZoneKb)
            {
                modeStatus = "1E";
            }
            else
            {
                modeStatus = "7";
            }

            string bat = ComHeader.ComData.bPantone ? "0" : "1";
            string val = fan + "_" + modeStatus + "_" + bat + "_" + "1";

            if (write)
            {
                WriteKey(7, val);
            }

            return AryConverter(val);
        }

        /// <summary>
        /// Reader for Ckey. It rebuilds on the same conditions as DefaultKeyAry (no underscore, an
        /// empty field or a minus sign), and any val other than 0 or 1 returns all zeros.
        /// </summary>
        public static int[] CreatorKeyAry(int val)
        {
            int[] key = new int[KeySize];

            switch (val)
            {
                case 0:
                    if (!RegiRdWt.KeyExist(regPath, "Ckey"))
                    {
                        key = CreatorKeyLogicAry(true);
                    }
                    else
                    {
                        string vKey = RegiRdWt.KeyValue(regPath, "Ckey");
                        string[] ary = vKey.Split('_');

                        if (ary.Length == 1 || ary.Contains("") || Array.Exists(ary, x => x.Contains("-")))
                        {
                            key = CreatorKeyLogicAry(true);
                        }
                        else
                        {
                            key = AryConverter(vKey);
                        }
                    }
                    break;

                case 1:
                    key = CreatorKeyLogicAry(true);
                    break;
            }

            return key;
        }
        /// <summary>
        /// Differs from DefaultKeyLogicAry in modeStatus (hex 32 or 4) and in the last field, which
        /// is 0. Example: a keyboard with neither OnlyWhite nor ThreeZoneKb, with bPantone set,
        /// gives "1_4_0_0", i.e. {1, 4, 0, 0}. A ThreeZoneKb keyboard puts 0x32 = 50 in the second
        /// slot.
        /// </summary>
        public static int[] CreatorKeyLogicAry(bool write)
        {
            string fan = null;
            if (ComHeader.ComData.KeyboardValue.OnlyWhite)
            {
                fan = "0";
            }
            else
            {
                fan = ComHeader.ComData.bPantone ? "1" : "0";
            }

            string modeStatus = null;
            if (ComHeader.ComData.KeyboardValue.OnlyWhite || ComHeader.ComData.KeyboardValue.ThreeZoneKb)
            {
                modeStatus = "32";
            }
            else
            {
                modeStatus = "4";
            }

            string bat = ComHeader.ComData.bPantone ? "0" : "1";
            string val = fan + "_" + modeStatus + "_" + bat + "_" + "0";

            if (write)
            {
                WriteKey(1, val);
            }

            return AryConverter(val);
        }

        /// <summary>
        /// Reader for Tkey with the same rebuild conditions and return values as DefaultKeyAry.
        /// </summary>
        public static int[] TurboKeyAry(int val)
        {
            int[] key = new int[KeySize];

            switch (val)
            {
                case 0:
                    if (!RegiRdWt.KeyExist(regPath, "Tkey"))
                    {
                        key = TurboKeyLogicAry(true);
                    }
                    else
                    {
                        string vKey = RegiRdWt.KeyValue(regPath, "Tkey");
                        string[] ary = vKey.Split('_');

                        if (ary.Length == 1 || ary.Contains("") || Array.Exists(ary, x => x.Contains("-")))
                        {
                            key = TurboKeyLogicAry(true);
                        }
                        else
                        {
                            key = AryConverter(vKey);
                        }
                    }
                    break;

                case 1:
                    key = TurboKeyLogicAry(true);
                    break;
            }

            return key;
        }
        /// <summary>
        /// Unlike the Default and Creator builders, fan ignores bPantone: it is 0 for OnlyWhite and
        /// 2 otherwise, and bat is 4 when bPantone is off. Example: neither keyboard flag and no
        /// bPantone gives "2_A_4_1", parsed as {2, 10, 4, 1}. An OnlyWhite keyboard with bPantone
        /// gives "0_0_0_1".
        /// </summary>
        public static int[] TurboKeyLogicAry(bool write)
        {

            string fan = ComHeader.ComData.KeyboardValue.OnlyWhite ? "0" : "2";

            string modeStatus = null;
            if (ComHeader.ComData.KeyboardValue.OnlyWhite || ComHeader.ComData.KeyboardValue.ThreeZoneKb)
            {
                modeStatus = "0";
            }
            else
            {
                modeStatus = "A";
            }

            string bat = ComHeader.ComData.bPantone ? "0" : "4";
            string val = fan + "_" + modeStatus + "_" + bat + "_" + "1";

            if (write)
            {
                WriteKey(2, val);
            }

            return AryConverter(val);
        }

        /// <summary>
        /// Reader for Gkey with the same rebuild conditions and return values as DefaultKeyAry.
        /// </summary>
        public static int[] GamingKeyAry(int val)
        {
            int[] key = new int[KeySize];

            switch (val)
            {
                case 0:
                    if (!RegiRdWt.KeyExist(regPath, "Gkey"))
                    {
                        key = GamingKeyLogicAry(true);
                    }
                    else
                    {
                        string vKey = RegiRdWt.KeyValue(regPath, "Gkey");
                        string[] ary = vKey.Split('_');

                        if (ary.Length == 1 || ary.Contains("") || Array.Exists(ary, x => x.Contains("-")))
                        {
                            key = GamingKeyLogicAry(true);
                        }
                        else
                        {
                            key = AryConverter(vKey);
                        }
                    }
                    break;

                case 1:
                    key = GamingKeyLogicAry(true);
                    break;
            }

            return key;
        }
        /// <summary>
        /// Only the second field varies, and bPantone plays no part. The local named fan is placed
        /// in the second position: hex 64 for OnlyWhite or ThreeZoneKb keyboards, else 2. This
        /// gives {0, 100, 0, 0} or {0, 2, 0, 0}.
        /// </summary>
        public static int[] GamingKeyLogicAry(bool write)
        {
            string fan = null;
            if (ComHeader.ComData.KeyboardValue.OnlyWhite || ComHeader.ComData.KeyboardValue.ThreeZoneKb)
            {
                fan = "64";
            }
            else
            {
                fan = "2";
            }

            string val = "0" + "_" + fan + "_" + "0" + "_" + "0";

            if (write)
            {
                WriteKey(3, val);
            }

            return AryConverter(val);
        }

        /// <summary>
        /// Reader for Bkey with the same rebuild conditions and return values as DefaultKeyAry.
        /// </summary>
        public static int[] BatteryKeyAry(int val)
        {
            int[] key = new int[KeySize];

            switch (val)
            {
                case 0:
                    if (!RegiRdWt.KeyExist(regPath, "Bkey"))
                    {
                        key = BatteryKeyLogicAry(true);
                    }
                    else
                    {
                        string vKey = RegiRdWt.KeyValue(regPath, "Bkey");
                        string[] ary = vKey.Split('_');

                        if (ary.Length == 1 || ary.Contains("") || Array.Exists(ary, x => x.Contains("-")))
                        {
                            key = BatteryKeyLogicAry(true);
                        }
                        else
                        {
                            key = AryConverter(vKey);
                        }
                    }
                    break;

                case 1:
                    key = BatteryKeyLogicAry(true);
                    break;
            }

            return key;
        }
        /// <summary>
        /// Gives the same string as TurboKeyLogicAry except that the last field is 0, and exactly
        /// the same string as SavingKeyLogicAry. Only the value it writes (Bkey, mode 4) sets it
        /// apart. Example: neither keyboard flag and no bPantone gives "2_A_4_0", i.e. {2, 10, 4,
        /// 0}.
        /// </summary>
        public static int[] BatteryKeyLogicAry(bool write)
        {
            string fan = ComHeader.ComData.KeyboardValue.OnlyWhite ? "0" : "2";
            string modeStatus = null;

            if (ComHeader.ComData.KeyboardValue.OnlyWhite || ComHeader.ComData.KeyboardValue.ThreeZoneKb)
            {
                modeStatus = "0";
            }
            else
            {
                modeStatus = "A";
            }

            string bat = ComHeader.ComData.bPantone ? "0" : "4";
            string val = fan + "_" + modeStatus + "_" + bat + "_" + "0";

            if (write)
            {
                WriteKey(4, val);
            }

            return AryConverter(val);
        }

        /// <summary>
        /// Reader for Mkey with the same rebuild conditions and return values as DefaultKeyAry.
        /// </summary>
        public static int[] MeetingKeyAry(int val)
        {
            int[] key = new int[KeySize];

            switch (val)
            {
                case 0:
                    if (!RegiRdWt.KeyExist(regPath, "Mkey"))
                    {
                        key = MeetingKeyLogicAry(true);
                    }
                    else
                    {
                        string vKey = RegiRdWt.KeyValue(regPath, "Mkey");
                        string[] ary = vKey.Split('_');

                        if (ary.Length == 1 || ary.Contains("") || Array.Exists(ary, x => x.Contains("-")))
                        {
                            key = MeetingKeyLogicAry(true);
                        }
                        else
                        {
                            key = AryConverter(vKey);
                        }
                    }
                    break;

                case 1:
                    key = MeetingKeyLogicAry(true);
                    break;
            }

            return key;
        }
        /// <summary>
        /// fan is 1 on any keyboard that is not OnlyWhite, whatever bPantone is, and modeStatus is
        /// hex 32 or 6. Example: ThreeZoneKb without bPantone gives "1_32_1_0", parsed as {1, 50,
        /// 1, 0}.
        /// </summary>
        public static int[] MeetingKeyLogicAry(bool write)
        {
            string fan = ComHeader.ComData.KeyboardValue.OnlyWhite ? "0" : "1";

            string modeStatus = null;
            if (ComHeader.ComData.KeyboardValue.OnlyWhite || ComHeader.ComData.KeyboardValue.ThreeZoneKb)
            {
                modeStatus = "32";
            }
            else
            {
                modeStatus = "6";
            }

            string bat = ComHeader.ComData.bPantone ? "0" : "1";
            string val = fan + "_" + modeStatus + "_" + bat + "_" + "0";

            if (write)
            {
                WriteKey(5, val);
            }

            return AryConverter(val);
        }

        /// <summary>
        /// Reader for Skey with the same rebuild conditions and return values as DefaultKeyAry.
        /// </summary>
        public static int[] SavingKeyAry(int val)
        {
            int[] key = new int[KeySize];

            switch (val)
            {
                case 0:
                    if (!RegiRdWt.KeyExist(regPath, "Skey"))
                    {
                        key = SavingKeyLogicAry(true);
                    }
                    else
                    {
                        string vKey = RegiRdWt.KeyValue(regPath, "Skey");
                        string[] ary = vKey.Split('_');

                        if (ary.Length == 1 || ary.Contains("") || Array.Exists(ary, x => x.Contains("-")))
                        {
                            key = SavingKeyLogicAry(true);
                        }
                        else
                        {
                            key = AryConverter(vKey);
                        }
                    }
                    break;

                case 1:
                    key = SavingKeyLogicAry(true);
                    break;
            }

            return key;
        }
        /// <summary>
        /// Follows the same rules as BatteryKeyLogicAry but stores to Skey through WriteKey mode 6.
        /// The two builders are separate code, so editing one leaves the other's output as it was.
        /// </summary>
        public static int[] SavingKeyLogicAry(bool write)
        {
            string fan = ComHeader.ComData.KeyboardValue.OnlyWhite ? "0" : "2";

            string modeStatus = null;
            if (ComHeader.ComData.KeyboardValue.OnlyWhite || ComHeader.ComData.KeyboardValue.ThreeZoneKb)
            {
                modeStatus = "0";
            }
            else
            {
                modeStatus = "A";
            }

            string bat = ComHeader.ComData.bPantone ? "0" : "4";
            string val = fan + "_" + modeStatus + "_" + bat + "_" + "0";

            if (write)
            {
                WriteKey(6, val);
            }

            return AryConverter(val);
        }

        /// <summary>
        /// Four-character reader: any stored Dkey whose length is not 4 is replaced. That includes
        /// every underscore value the array builders write, which has at least seven characters, so
        /// calling this after DefaultKeyAry rewrites Dkey in the old form. A four-character value
        /// is returned without checking its characters.
        /// </summary>
        [Obsolete]
        public static string DefaultKey()
        {
            string final = null;

            if (!RegiRdWt.KeyExist(regPath, "Dkey"))
            {
                final = DefaultKeyLogic();
            }
            else
            {
                string val = RegiRdWt.KeyValue(regPath, "Dkey");

                if (val.Length != 4)
                {
                    final = DefaultKeyLogic();
                }
                else
                {
                    final = val;
                }
            }

            return final;
        }
        [Obsolete]
        public static string DefaultKeyLogic()
        {
            string insScheme = null;
            string fan = null;

            if (ComHeader.ComData.KeyboardValue.OnlyWhite)
            {
                fan = "0";
            }
            else
            {
                fan = ComHeader.ComData.bPantone ? "1" : "0";
            }
            string bat = ComHeader.ComData.bPantone ? "0" : "1";

            insScheme = fan + "0" + bat + "1";

            WriteKey(0, insScheme);

            return insScheme;
        }

        /// <summary>
        /// Applies the same length-4 rule as DefaultKey to Ckey, rewriting it through
        /// CreatorKeyLogic when the length differs.
        /// </summary>
        [Obsolete]
        public static string CreatorKey()
        {
            string final = null;

            if (!RegiRdWt.KeyExist(regPath, "Ckey"))
            {
                final = CreatorKeyLogic();
            }
            else
            {
                string val = RegiRdWt.KeyValue(regPath, "Ckey");

                if (val.Length != 4)
                {
                    final = CreatorKeyLogic();
                }
                else
                {
                    final = val;
                }
            }

            return final;
        }
        [Obsolete]
        public static string CreatorKeyLogic()
        {
            string insScheme = null;

            string fan = null;
            if (ComHeader.ComData.KeyboardValue.OnlyWhite)
            {
                fan = "0";
            }
            else
            {
                fan = ComHeader.ComData.bPantone ? "1" : "0";
            }

            string statusmode = null;
            if (ComHeader.ComData.KeyboardValue.OnlyWhite || ComHeader.ComData.KeyboardValue.ThreeZoneKb)
            {
                statusmode = "5";
            }
            else
            {
                statusmode = "4";
            }

            string bat = ComHeader.ComData.bPantone ? "0" : "1";
            insScheme = fan + statusmode + bat + "0";

            WriteKey(1, insScheme);

            return insScheme;
        }

        /// <summary>
        /// Applies the same length-4 rule as DefaultKey to Tkey.
        /// </summary>
        [Obsolete]
        public static string TurboKey()
        {
            string final = null;

            if (!RegiRdWt.KeyExist(regPath, "Tkey"))
            {
                final = TurboKeyLogic();
            }
            else
            {
                string val = RegiRdWt.KeyValue(regPath, "Tkey");

                if (val.Length != 4)
                {
                    final = TurboKeyLogic();
                }
                else
                {
                    final = val;
                }
            }

            return final;
        }
        [Obsolete]
        public static string TurboKeyLogic()
        {
            string insScheme = null;

            string fan = ComHeader.ComData.KeyboardValue.OnlyWhite ? "1" : "2";
            string bat = ComHeader.ComData.bPantone ? "0" : "4";

            insScheme = fan + "A" + bat + "1";

            WriteKey(2, insScheme);

            return insScheme;
        }

        /// <summary>
        /// Applies the same length-4 rule as DefaultKey to Gkey.
        /// </summary>
        [Obsolete]
        public static string GamingKey()
        {
            string final = null;

            if (!RegiRdWt.KeyExist(regPath, "Gkey"))
            {
                final = GamingKeyLogic();
            }
            else
            {
                string val = RegiRdWt.KeyValue(regPath, "Gkey");

                if (val.Length != 4)
                {
                    final = GamingKeyLogic();
                }
                else
                {
                    final = val;
                }
            }

            return final;
        }
        /// <summary>
        /// Only the second character varies: 0 for OnlyWhite or ThreeZoneKb keyboards, else 2,
        /// giving "0000" or "0200".
        /// </summary>
        [Obsolete]
        public static string GamingKeyLogic()
        {
            string insScheme = null;

            string gpu = null;
            if (ComHeader.ComData.KeyboardValue.OnlyWhite || ComHeader.ComData.KeyboardValue.ThreeZoneKb)
            {
                gpu = "0";
            }
            else
            {
                gpu = "2";
            }

            insScheme = "0" + gpu + "00";

            WriteKey(3, insScheme);

            return insScheme;
        }

        /// <summary>
        /// Applies the same length-4 rule as DefaultKey to Bkey.
        /// </summary>
        [Obsolete]
        public static string BatteryKey()
        {
            string final = null;

            if (!RegiRdWt.KeyExist(regPath, "Bkey"))
            {
                final = BatteryKeyLogic();
            }
            else
            {
                string val = RegiRdWt.KeyValue(regPath, "Bkey");

                if (val.Length != 4)
                {
                    final = BatteryKeyLogic();
                }
                else
                {
                    final = val;
                }
            }

            return final;
        }
        /// <summary>
        /// Yields the same string as SavingKeyLogic, e.g. "1A00" for an OnlyWhite keyboard with
        /// bPantone. The two differ only in the value they write.
        /// </summary>
        [Obsolete]
        public static string BatteryKeyLogic()
        {
            string insScheme = null;

            string fan = ComHeader.ComData.KeyboardValue.OnlyWhite ? "1" : "2";
            string bat = ComHeader.ComData.bPantone ? "0" : "4";
            insScheme = fan + "A" + bat + "0";

            WriteKey(4, insScheme);

            return insScheme;
        }

        /// <summary>
        /// Applies the same length-4 rule as DefaultKey to Mkey.
        /// </summary>
        [Obsolete]
        public static string MeetingKey()
        {
            string final = null;

            if (!RegiRdWt.KeyExist(regPath, "Mkey"))
            {
                final = MeetingKeyLogic();
            }
            else
            {
                string val = RegiRdWt.KeyValue(regPath, "Mkey");

                if (val.Length != 4)
                {
                    final = MeetingKeyLogic();
                }
                else
                {
                    final = val;
                }
            }

            return final;
        }
        /// <summary>
        /// statusmode is 5 or 6, and fan ignores bPantone. Example: a ThreeZoneKb keyboard with
        /// bPantone gives "1500".
        /// </summary>
        [Obsolete]
        public static string MeetingKeyLogic()
        {
            string insScheme = null;

            string fan = ComHeader.ComData.KeyboardValue.OnlyWhite ? "0" : "1";
            string statusmode = null;
            if (ComHeader.ComData.KeyboardValue.OnlyWhite || ComHeader.ComData.KeyboardValue.ThreeZoneKb)
            {
                statusmode = "5";
            }
            else
            {
                statusmode = "6";
            }
            string bat = ComHeader.ComData.bPantone ? "0" : "1";
            insScheme = fan + statusmode + bat + "0";

            WriteKey(5, insScheme);

            return insScheme;
        }

        /// <summary>
        /// Applies the same length-4 rule as DefaultKey to Skey.
        /// </summary>
        [Obsolete]
        public static string SavingKey()
        {
            string final = null;

            if (!RegiRdWt.KeyExist(regPath, "Skey"))
            {
                final = SavingKeyLogic();
            }
            else
            {
                string val = RegiRdWt.KeyValue(regPath, "Skey");

                if (val.Length != 4)
                {
                    final = SavingKeyLogic();
                }
                else
                {
                    final = val;
                }
            }

            return final;
        }
        /// <summary>
        /// Same rules and output as BatteryKeyLogic, written to Skey through WriteKey mode 6.
        /// </summary>
        [Obsolete]
        public static string SavingKeyLogic()
        {
            string insScheme = null;

            string fan = ComHeader.ComData.KeyboardValue.OnlyWhite ? "1" : "2";
            string bat = ComHeader.ComData.bPantone ? "0" : "4";
            insScheme = fan + "A" + bat + "0";

            WriteKey(6, insScheme);

            return insScheme;
        }
    }
}
