/*
 * Detects which keyboard controller answers, records the lighting variant in shared static fields,
 * and routes UI requests to the matching keyboard object from KeyboardModel. InitKeyboard or
 * InitKeyboardResume must run first. Most Ite calls check myChipSet and return empty or zero
 * results on an Ione machine, while the Ione calls and several Ite calls use their keyboard object
 * with no null check. Ione lighting settings pass through FusionLightService static fields, read
 * from and written to the keyboard's profile buffer by byte index, with UpdateProfileInfo sending
 * the buffer back. Profile and key-matrix XML files in the working directory are edited by ID and
 * saved at once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using System.Management;
using KeyboardModel;
using System.Xml;
using System.IO;
using System.Windows.Controls.Primitives;
using System.Windows.Media.TextFormatting;

namespace KeyboardDomainLogic
{
    //controller singleton class

    public static partial class FusionController
    {
        /// <summary>
        /// Set by the two XML writers that copy an embedded default file out of this assembly when
        /// the working-directory copy is missing.
        /// </summary>
        private static System.Reflection.Assembly _assembly;

        //set up parent object of the Ite and Ione keyboards
        public static KeyboardModel.IteKeyBoard myIteKeyBoard = null;
        /// <summary>
        /// Scratch object for InitKeyboardResume; it is copied into myIteKeyBoard only when its
        /// probe finds an Ite keyboard.
        /// </summary>
        private static KeyboardModel.IteKeyBoard myIteKeyBoard2 = null;
        /// <summary>
        /// Created lazily by InitKeyboard or InitKeyboardResume, only after the Ite probe fails;
        /// the Ione wrappers below dereference it without a null check.
        /// </summary>
        public static KeyboardModel.IoneKeyBoard myIoneKeyBoard = null;

        //set up all other booleans
        public static Boolean isJP = false;
        public static Boolean ControllerInit = false;
        /// <summary>
        /// Starts as Ite and is only reassigned, to Ione, in this file, so every Ite-guarded call
        /// assumes an Ite keyboard unless an Ione probe has succeeded.
        /// </summary>
        public static ChipSet myChipSet = ChipSet.Ite;
        public static Boolean isZoneRgb = false;
        public static Boolean isAllWhiteRgb = false;
        /// <summary>
        /// Lighting variant chosen by the Ite probe: ZoneRgb wins over AllWhite, and Normal is used
        /// when neither answers. GetFusionVersion2 branches on it to choose hex or decimal output.
        /// </summary>
        public static YEKeyboard myYE = YEKeyboard.AllWhite;

        /// <summary>
        /// Static ObservableCollections raise change notifications, so views bound to them update
        /// when other code adds or removes macros or profiles.
        /// </summary>
        public static ObservableCollection<HotkeyMacro> _MacroDetails = new ObservableCollection<HotkeyMacro>();
        public static ObservableCollection<HotkeyMacroDateTime> _Profiles = new ObservableCollection<HotkeyMacroDateTime>();
        public static ObservableCollection<HotkeyMacroDateTime> _Profiles1 = new ObservableCollection<HotkeyMacroDateTime>();
        public static ObservableCollection<HotkeyMacroDateTime> _ProfilesMatrix = new ObservableCollection<HotkeyMacroDateTime>();
        public static ObservableCollection<HotkeyMacroDateTime> _Profiles1Matrix = new ObservableCollection<HotkeyMacroDateTime>();
        public static ObservableCollection<HotkeyMacroDateTime> _ProfilesSelected = new ObservableCollection<HotkeyMacroDateTime>();
        public static ObservableCollection<HotkeyMacroDateTime> _Profiles2 = new ObservableCollection<HotkeyMacroDateTime>();
        public static ObservableCollection<HotkeyMacroDateTime> _ProfilesMatrixSelected = new ObservableCollection<HotkeyMacroDateTime>();
        public static ObservableCollection<HotkeyMacroDateTime> _ProfilesMatrix2 = new ObservableCollection<HotkeyMacroDateTime>();

        //set up additional variables
        public static List<string> listOfProfiles = new List<string>();
        /// <summary>
        /// Shared icons for macro-recording steps, created once when the static class initialises;
        /// each path is a relative URI into the pics folder.
        /// </summary>
        public static BitmapImage imgKeyUp = new BitmapImage(new Uri("pics\\action\\macro-rec\\macro-rec_key-out_off.png", UriKind.Relative));
        public static BitmapImage imgKeyDown = new BitmapImage(new Uri("pics\\action\\macro-rec\\macro-rec_key-in_off.png", UriKind.Relative));
        public static BitmapImage imgMouseUp = new BitmapImage(new Uri("pics\\action\\macro-rec\\macro-rec_mouse-l_click.png", UriKind.Relative));
        public static BitmapImage imgMouseDown = new BitmapImage(new Uri("pics\\action\\macro-rec\\macro-rec_mouse-l_off.png", UriKind.Relative));
        public static BitmapImage imgXYPoint = new BitmapImage(new Uri("pics\\action\\macro-rec\\macro-rec_xy_off.png", UriKind.Relative));
        public static BitmapImage imgTime = new BitmapImage(new Uri("pics\\action\\macro-rec\\macro-rec_time_off.png", UriKind.Relative));

        public static int MatrixIndex = 0;
        /// <summary>
        /// Button names for the keyboard layout view, running from Esc and the function row through
        /// the letter rows to the numeric pad, with the UK-layout extra keys appended at the end.
        /// </summary>
        public static String[] keyTitles = new String[] {"btnEsc","btnF1","btnF2","btnF3","btnF4","btnF5","btnF6","btnF7","btnF8","btnF9","btnF10",
            "btnF11","btnF12","btnPause","btnDel","btnHome","btnPgUp","btnPgDn","btnEnd","btnGrave","btn1","btn2","btn3","btn4","btn5","btn6",
            "btn7","btn8","btn9","btn0","btnHyphen","btnEqual","btnBackspace","btnNumLk","btnSlash2","btnAsterisk","btnMinus","btnTab","btnQ","btnW",
            "btnE","btnR","btnT","btnY","btnU","btnI","btnO","btnP","btnLsquarebracket","btnRsquarebracket","btnBackslash","btn_7","btn_8","btn_9",
            "btnCapsLock","btnA","btnS","btnD","btnF","btnG","btnH","btnJ","btnK","btnL","btnSemicolon","btnApostrophe","btnEnter",
            "btn_4","btn_5","btn_6","btnPlus","btnLshift","btnZ","btnX","btnC","btnV","btnB","btnN","btnM","btnComma","btnFullstop","btn_Slash","btnRshift",
            "btnUp","btn_1","btn_2","btn_3","btnLctrl","btnFn","btnWin","btnLalt","btnSpace","btnRalt","btnApp","btnRctrl","btnLeft","btnDown","btnRight",
            "btn_0","btn_Del","btnEnter2"
            , "btnSharpUk", "btnEnterUk", "btnLshiftUk" ,  "btnSlashUk"};

        /// <summary>
        /// The declared size fixes this table at 123 entries, and the compiler checks the
        /// initializer against it. The rows follow the same grouping as keyMatrixIndexValues, whose
        /// seventh row has one more entry.
        /// </summary>
        public static int[] keyMatrixIndexValues_old = new int[123] {
            11,17,23,29,35,41,47,53,59,65,71,77,83,89,95,101,107,113,119,
            10,16,22,28,34,40,46,52,58,64,70,76,82,94,100,106,112,118,
            9,15,21,27,33,39,45,51,57,63,69,75,81,87,99,105,111,
            8,14,20,26,32,38,44,50,56,62,68,74,92,98,104,110,116,
            7,19,25,31,37,43,49,55,61,67,73,85,91,97,103,109,
            6,12,18,24,42,60,66,72,84,90,96,102,108,114,
            86,92, 7, 13, 88, 117, 93, 79, 73,
            86, 78, 54,48,36,30, 13,79,80,88,92,115,117};

        /// <summary>
        /// Sized by its initializer, so adding or removing an entry changes its length for every
        /// reader. Several values repeat within the array, so a value does not identify a single
        /// position.
        /// </summary>
        public static int[] keyMatrixIndexValues = new int[] {
            11,17,23,29,35,41,47,53,59,65,71,77,83,89,95,101,107,113,119,
            10,16,22,28,34,40,46,52,58,64,70,76,82,94,100,106,112,118,
            9,15,21,27,33,39,45,51,57,63,69,75,81,87,99,105,111,
            8,14,20,26,32,38,44,50,56,62,68,74,92,98,104,110,116,
            7,19,25,31,37,43,49,55,61,67,73,85,91,97,103,109,
            6,12,18,24,42,60,66,72,84,90,96,102,108,114,
            86,92, 7, 13, 66, 93, 117, 93, 79, 73,
            86, 78, 54,48,36,30, 13,79,80,88,92,115,117};

        /// <summary>
        /// Most entries are numeric text, but some are button names and some carry letter prefixes,
        /// so readers must not parse every entry as a number.
        /// </summary>
        public static String[] keyTitlesTag = new String[] { "110", "112", "113", "114", "115", "116", "117", "118", "119", "120",
                    "121", "122", "123", "124", "80", "103", "104", "82", "81", "88", "89","90", "91", "92", "93", "94", "95", "96", "97", "98", "99", "100",
                    "101", "105", "106", "107", "108", "66", "67", "68", "69", "70", "71", "72", "73", "74", "75", "76", "77", "78","79", "83", "84", "85",
                    "44", "45", "46", "47", "48", "49", "50", "51", "52", "53", "54", "55", "57",
                    "61", "62","63", "64", "22", "23", "24", "25", "26", "27", "28", "29", "30", "31", "32", "34", "37", "39", "40","41",
                    "0", "btnFn", "1", "2", "5", "9", "12", "13", "14", "15", "16", "17", "19", "20"
            , "btnSharpUk", "btnEnterUk", "btnLshiftUk", "btnSlashUk", "btnApp", "btnYen", "btnMuhenkan", "btnHenkan", "btnKatakana", "btnMei"
            , "k42", "k133", "k151", "k132", "k131", "k150", "k45", "e79", "e80", "e88", "e92", "e115", "e117"
            };

        /// <summary>
        /// Raw bytes 2 and 3 from the last light-bar firmware version reply, cached by
        /// GetLightBarFirmwareVersion and GetLightBarVersion.
        /// </summary>
        public static int lightbarVersionBit2 = 0;

        public static int lightbarVersionBit3 = 0;

        /// <summary>
        /// Probes the Ite controller first and the Ione controller only if no Ite keyboard answers,
        /// returning true when either is found. The Ite object is reused across calls but
        /// reconfigured each time; the Ione object is created only on the fallback path. isZoneRgb
        /// and isAllWhiteRgb are only ever set to true here, so a later call never clears a flag
        /// from an earlier one.
        /// </summary>
        public static bool InitKeyboard()
        {
            bool Result = false;

            if (myIteKeyBoard == null)
            {
                myIteKeyBoard = new IteKeyBoard();
            }
            // Configuration runs before every presence query, both here and on the Ione path.
            myIteKeyBoard.configKeyboard();
            if (myIteKeyBoard.isExistKeyBoard())
            {
                // ZoneRgb is checked before AllWhite, so a board reporting both is treated as
                // ZoneRgb and isAllWhiteRgb stays false.
                if (myIteKeyBoard.isExistZoneRgb())
                {
                    isZoneRgb = true;
                    myYE = YEKeyboard.ZoneRgb;
                }
                else if (myIteKeyBoard.isExistAllWhiteKeyboard())
                {
                    isAllWhiteRgb = true;
                    myYE = YEKeyboard.AllWhite;
                }
                else
                {
                    myYE = YEKeyboard.Normal;
                }
                Result = true;
            }
            else
            {
                if (myIoneKeyBoard == null)
                {
                    myIoneKeyBoard = new IoneKeyBoard();
                }

                myIoneKeyBoard.configKeyboard();
                // Only this branch changes myChipSet. When neither controller answers, the method
                // returns false and myChipSet keeps its earlier value.
                if (myIoneKeyBoard.isExistKeyBoard())
                {
                    myChipSet = ChipSet.Ione;
                    Result = true;
                }
            }
            return Result;
        }

        /// <summary>
        /// Re-probes with a fresh Ite object on every call instead of reconfiguring the old one as
        /// InitKeyboard does. If no Ite keyboard answers, myIteKeyBoard is left null and the Ione
        /// object, reused if it exists, is probed instead.
        /// </summary>
        public static bool InitKeyboardResume()
        {
            bool Result = false;
            // Both references are cleared first, so the null check below always creates a new
            // object.
            myIteKeyBoard = null;
            myIteKeyBoard2 = null;

            if (myIteKeyBoard2 == null)
            {
                myIteKeyBoard2 = new IteKeyBoard();
            }
            myIteKeyBoard2.configKeyboard();
            if (myIteKeyBoard2.isExistKeyBoard())
            {
                if (myIteKeyBoard2.isExistZoneRgb())
                {
                    isZoneRgb = true;
                    myYE = YEKeyboard.ZoneRgb;
                }
                else if (myIteKeyBoard2.isExistAllWhiteKeyboard())
                {
                    isAllWhiteRgb = true;
                    myYE = YEKeyboard.AllWhite;
                }
                else
                {
                    myYE = YEKeyboard.Normal;
                }
                // The new object is published only after a successful probe, so myIteKeyBoard
                // never holds an object whose probe failed here.
                myIteKeyBoard = myIteKeyBoard2;
                Result = true;
                // Returning here skips the Ione probe entirely, so myChipSet is not touched on the
                // Ite path.
                return Result;
            }

            if (myIoneKeyBoard == null)
            {
                myIoneKeyBoard = new IoneKeyBoard();
            }
            myIoneKeyBoard.configKeyboard();
            if (myIoneKeyBoard.isExistKeyBoard())
            {
                myChipSet = ChipSet.Ione;
                Result = true;
            }

            return Result;
        }
        
        /// <summary>
        /// Asks the Ite object whether a light bar answers. It returns false when no Ite object has
        /// been created, whatever myChipSet says.
        /// </summary>
        public static Boolean ExistLightBar()
        {
            Boolean Result = false;
            if (myIteKeyBoard != null)
            {
                Result = myIteKeyBoard.checkLightBar();
            }
            return Result;
        }

        /// <summary>
        /// Asks each object whether a keyboard answers, since InitKeyboard keeps both objects even
        /// when neither chip answers.
        /// </summary>
        public static Boolean ExistIteOrIoneKeyboard()
        {
            // Each side counts as absent when its object is null or its probe fails; the result is
            // true if at least one side is present.
            if((myIteKeyBoard == null || !myIteKeyBoard.isExistKeyBoard()) && (myIoneKeyBoard == null || !myIoneKeyBoard.isExistKeyBoard()))
            { 
                // false represents Ite or Ione keyboard unavailable
                return false; }
            else 
            {
                // true represents Ite or Ione keyboard available
                return true; 
            }
        }

        /// <summary>
        /// Sends mode 1 through SetKeyboardMode on Ite; on Ione the call does nothing.
        /// </summary>
        public static void SetGammingMode()
        {  
            if (myChipSet == ChipSet.Ite)
            {
                myIteKeyBoard.SetKeyboardMode((byte)1);
            }
         }

        /// <summary>
        /// Passes the on/off byte to the Ite keyboard unchanged; Ione machines ignore the request.
        /// </summary>
        public static void SetKeyboardBackLightOneMinuteMode(byte OnOff)
        {
            if (myChipSet == ChipSet.Ite)
            {
                myIteKeyBoard.SetKeyboardBackLightOneMinuteMode(OnOff);
            }
        }

        /// <summary>
        /// Same Ite-only pass-through as the keyboard backlight timeout above, aimed at the light
        /// bar.
        /// </summary>
        public static void SetLightbarBackLightOneMinuteMode(byte OnOff)
        {
            if (myChipSet == ChipSet.Ite)
            {
                myIteKeyBoard.SetLightBarBackLightOneMinuteMode(OnOff);
            }
        }

        /// <summary>
        /// Shares SetKeyboardMode with SetGammingMode. The int is truncated to a byte, so 256 is
        /// sent as 0 and 257 as 1.
        /// </summary>
        public static void SetPowerSwitchEnableDisable(int myValue)
        {
            if (myChipSet == ChipSet.Ite)
            {
                myIteKeyBoard.SetKeyboardMode((byte)myValue);
            }
        }
        
        /// <summary>
        /// Sends the mode query first and then takes the value from GetByteInBuffer(2), so the two
        /// calls must stay in this order. Ione machines get 0.
        /// </summary>
        public static int GetKeyboardMode()
        {  
			byte Result=0;
            if (myChipSet == ChipSet.Ite)
            {
                myIteKeyBoard.GetKeyboardMode();
				Result=myIteKeyBoard.GetByteInBuffer(2);
            }
			return (int)Result;
        }

        /// <summary>
        /// Uses the same query-then-read pattern as GetKeyboardMode, for the power on/off mode.
        /// Ione machines get 0, which callers cannot tell apart from a real mode value of 0.
        /// </summary>
        public static int GetKeyboardModePowerOnOff()
        {
            byte Result = 0;
            if (myChipSet == ChipSet.Ite)
            {
                myIteKeyBoard.GetKeyboardModePowerOnOff();
                Result = myIteKeyBoard.GetByteInBuffer(2);
            }
            return (int)Result;
        }

        public static Boolean CheckIsAllWhiteRgb()
        {
            return isAllWhiteRgb;
        }

        /// <summary>
        /// Builds an Ite firmware version string, major.minor.patch, from bytes 2 and 3 of the
        /// version reply; Ione machines get an empty string. Byte 3 is split by its decimal digits:
        /// 5 gives minor 0 and patch 5, and 23 gives 2 and 3. The vendor and product IDs decide
        /// whether byte 2 prints in hex or in decimal.
        /// </summary>
        public static String GetFusionVersion()
        {
            String Result = String.Empty;

            if(myChipSet == ChipSet.Ite)
            {
                myIteKeyBoard.GetFirmwareVersion();
                // Temp is byte 3 in decimal. For a three-digit value such as 123, only the first
                // two digits are used, giving .1.2.
                String Temp = myIteKeyBoard.GetByteInBuffer(3).ToString();
                String vendorIdStr = GetVendorId();
                String deviceId = GetDeviceId();
                
                // The vendor ID is compared as exact text; the product ID is compared
                // case-insensitively through ToLower.
                if (vendorIdStr == "0414")
                {
                    // For these product IDs byte 2 prints in hex. Byte 2 = 0x12 with byte 3 = 5
                    // gives 12.0.5, where the decimal branches below would print 18.0.5.
                    if (deviceId.ToLower() == "7a44" 
                        || deviceId.ToLower() == "7a3a" 
                        || deviceId.ToLower() == "7a45"
                        )
                    {
                        if (Temp.Length == 1)
                        {
                            Result = myIteKeyBoard.GetByteInBuffer(2).ToString("X") + ".0." + Temp;
                        }
                        else
                        {
                            Result = myIteKeyBoard.GetByteInBuffer(2).ToString("X") + "." + Temp.Substring(0, 1) + "." + Temp.Substring(1, 1);
                        }
                    }
                    else if (deviceId.ToLower() == "8003"
                        || deviceId.ToLower() == "8004"
                        || deviceId.ToLower() == "8005"
                        || deviceId.ToLower() == "8008"
                        || deviceId.ToLower() == "8009"
                          )
                    {
                        // These product IDs are formatted exactly like the group above.
                        if (Temp.Length == 1)
                        {
                            Result = myIteKeyBoard.GetByteInBuffer(2).ToString("X") + ".0." + Temp;
                        }
                        else
                        {
                            Result = myIteKeyBoard.GetByteInBuffer(2).ToString("X") + "." + Temp.Substring(0, 1) + "." + Temp.Substring(1, 1);
                        }
                    }
                    else if (deviceId.ToLower() == "7a5a"){
                        // For this product, byte 3 is split by its hex digits instead of decimal.
                        // 0x1A gives minor 1 and patch A, and 0x07 gives 0.7, so byte 2 = 0x12
                        // with byte 3 = 0x1A yields 12.1.A.
                        String bit2 = myIteKeyBoard.GetByteInBuffer(3).ToString("X");
                        if (bit2.Length == 1)
                        {
                            Result = myIteKeyBoard.GetByteInBuffer(2).ToString("X") + ".0." + bit2;

                        }
                        else
                        {
                            Result = myIteKeyBoard.GetByteInBuffer(2).ToString("X") + "." + bit2.Substring(0, 1) + "." + bit2.Substring(1, 1);
                        }
                    }
                    else
                    {

                        // Any other product under this vendor prints byte 2 in decimal: 18 with
                        // byte 3 = 23 gives 18.2.3.
                        if (Temp.Length == 1)
                        {
                            Result = myIteKeyBoard.GetByteInBuffer(2).ToString() + ".0." + Temp;
                        }
                        else
                        {
                            Result = myIteKeyBoard.GetByteInBuffer(2).ToString() + "." + Temp.Substring(0, 1) + "." + Temp.Substring(1, 1);
                        }
                    }
                  }
                  else
                  {
                      // Other vendors use the same decimal layout as the branch above.
                      if (Temp.Length == 1)
                      {
                          Result = myIteKeyBoard.GetByteInBuffer(2).ToString() + ".0." + Temp;
                      }
                      else
                      {
                          Result = myIteKeyBoard.GetByteInBuffer(2).ToString() + "." + Temp.Substring(0, 1) + "." + Temp.Substring(1, 1);
                      }
                  }
            }
            else
            {
            }
            return Result;
        }

        /// <summary>
        /// Same format as GetFusionVersion, but under this vendor it chooses hex or decimal for
        /// byte 2 from the lighting variant found at init, not from the product ID. ZoneRgb and
        /// AllWhite print hex; Normal and any other variant print decimal.
        /// </summary>
        public static String GetFusionVersion2()
        {
            String Result = String.Empty;

            if (myChipSet == ChipSet.Ite)
            {
                // Each call sends a fresh version request before reading the buffer, so no version
                // is cached between calls.
                myIteKeyBoard.GetFirmwareVersion();
                String Temp = myIteKeyBoard.GetByteInBuffer(3).ToString();
                if (GetVendorId() == "0414")
                {
                    if (myYE == YEKeyboard.ZoneRgb)
                    {
                        if (Temp.Length == 1)
                        {
                            Result = myIteKeyBoard.GetByteInBuffer(2).ToString("X") + ".0." + Temp;
                        }
                        else
                        {
                            Result = myIteKeyBoard.GetByteInBuffer(2).ToString("X") + "." + Temp.Substring(0, 1) + "." + Temp.Substring(1, 1);
                        }
                    }
                    else if (myYE == YEKeyboard.AllWhite)
                    {
                        if (Temp.Length == 1)
                        {
                            Result = myIteKeyBoard.GetByteInBuffer(2).ToString("X") + ".0." + Temp;
                        }
                        else
                        {
                            Result = myIteKeyBoard.GetByteInBuffer(2).ToString("X") + "." + Temp.Substring(0, 1) + "." + Temp.Substring(1, 1);
                        }
                    }
                    else
                    {
                        if (Temp.Length == 1)
                        {
                            Result = myIteKeyBoard.GetByteInBuffer(2).ToString() + ".0." + Temp;
                        }
                        else
                        {
                            Result = myIteKeyBoard.GetByteInBuffer(2).ToString() + "." + Temp.Substring(0, 1) + "." + Temp.Substring(1, 1);
                        }
                    }
                }
                else
                {
                    if (Temp.Length == 1)
                    {
                        Result = myIteKeyBoard.GetByteInBuffer(2).ToString() + ".0." + Temp;
                    }
                    else
                    {
                        Result = myIteKeyBoard.GetByteInBuffer(2).ToString() + "." + Temp.Substring(0, 1) + "." + Temp.Substring(1, 1);
                    }
                }
            }
            else
            {
            }
            return Result;
        }

        /// <summary>
        /// Always prints byte 2 in hex and splits byte 3 by its decimal digits, whatever the vendor
        /// or product: 0x10 and 7 give 10.0.7.
        /// </summary>
        public static String GetFusionVersionHex()
        {
            String Result = String.Empty;

            if (myChipSet == ChipSet.Ite)
            {
                myIteKeyBoard.GetFirmwareVersion();
                String Temp = myIteKeyBoard.GetByteInBuffer(3).ToString();

                if (Temp.Length == 1)
                {
                    Result = myIteKeyBoard.GetByteInBuffer(2).ToString("X") + ".0." + Temp;
                }
                else
                {
                    Result = myIteKeyBoard.GetByteInBuffer(2).ToString("X") + "." + Temp.Substring(0, 1) + "." + Temp.Substring(1, 1);
                }
            }
            else
            {
            }
            return Result;
        }

        /// <summary>
        /// Returns raw version byte 2 or 3 as an int. Any other index still sends the version
        /// request but returns 0, and Ione machines also get 0.
        /// </summary>
        public static Int32 GetFusionVersionIndex(Int32 myIndex)
        {
            Int32 Result = 0;

            if (myChipSet == ChipSet.Ite)
            {
                myIteKeyBoard.GetFirmwareVersion();
                if (myIndex == 2)
                {
                    Result = myIteKeyBoard.GetByteInBuffer(2);
                }
                else if (myIndex == 3)
                {
                    Result = myIteKeyBoard.GetByteInBuffer(3);
                }
            }
            else
            {
            }
            return Result;
        }

        /// <summary>
        /// Refreshes the cached light-bar version bytes without formatting them. Unlike most Ite
        /// calls here, it has no chip-set check, so it needs a non-null Ite object.
        /// </summary>
        public static void GetLightBarFirmwareVersion()
        {
            myIteKeyBoard.GetLightBarFirmwareVersion();
            lightbarVersionBit2 = myIteKeyBoard.GetByteInBuffer(2);
            lightbarVersionBit3 = myIteKeyBoard.GetByteInBuffer(3);
        }
        /// <summary>
        /// Queries the light bar, caches bytes 2 and 3, then formats them according to the
        /// light-bar product ID from GetDeviceId2. It has no chip-set check, and in each branch the
        /// minor and patch digits come from byte 3's decimal text.
        /// </summary>
        public static String GetLightBarVersion()
        {
            String Result = String.Empty;
            myIteKeyBoard.GetLightBarFirmwareVersion();
            lightbarVersionBit2 = myIteKeyBoard.GetByteInBuffer(2);
            lightbarVersionBit3 = myIteKeyBoard.GetByteInBuffer(3);
            string pid2 = GetDeviceId2();
            // For these product IDs only the second decimal digit of byte 2 becomes the major
            // number: 21 with byte 3 = 5 gives 1.0.5. Byte 2 must be at least 10 here, because a
            // one-digit string has no character at position 1 and Substring throws.
            if (pid2.ToUpper() == "7A43" || pid2.ToUpper() == "7A42" || pid2.ToUpper() == "7A46" || pid2.ToUpper() == "8010" || pid2.ToUpper() == "8011" || pid2.ToUpper() == "8012")
            {
                if (lightbarVersionBit3.ToString().Length == 1)
                {
                    Result = myIteKeyBoard.GetByteInBuffer(2).ToString().Substring(1, 1) + ".0." + lightbarVersionBit3.ToString();
                }
                else
                {
                    Result = myIteKeyBoard.GetByteInBuffer(2).ToString().Substring(1, 1) + "." + lightbarVersionBit3.ToString().Substring(0, 1) + "." + lightbarVersionBit3.ToString().Substring(1, 1);
                }
            }
            else if (pid2.ToUpper() == "7A5B")
            {
                // Here byte 2 is written in hex and its second hex digit is kept, so 0x25 gives
                // major 5. The one- or two-digit test on byte 3 uses its hex text.
                if (lightbarVersionBit3.ToString("X").Length == 1)
                {
                    Result = myIteKeyBoard.GetByteInBuffer(2).ToString("X").Substring(1, 1) + ".0." + lightbarVersionBit3.ToString();
                }
                else
                {
                    Result = myIteKeyBoard.GetByteInBuffer(2).ToString("X").Substring(1, 1) + "." + lightbarVersionBit3.ToString().Substring(0, 1) + "." + lightbarVersionBit3.ToString().Substring(1, 1);
                }
            }
            else
            {
                // Other light bars print all of byte 2 in hex: 0x12 with byte 3 = 34 gives 12.3.4.
                if (lightbarVersionBit3.ToString().Length == 1)
                {
                    Result = myIteKeyBoard.GetByteInBuffer(2).ToString("X") + ".0." + lightbarVersionBit3.ToString();
                }
                else
                {
                    Result = myIteKeyBoard.GetByteInBuffer(2).ToString("X") + "." + lightbarVersionBit3.ToString().Substring(0, 1) + "." + lightbarVersionBit3.ToString().Substring(1, 1);
                }
            }
            
            return Result;
        }

        /// <summary>
        /// Same as GetFusionVersionIndex but for the light-bar version reply. It does not update
        /// the cached lightbarVersionBit fields.
        /// </summary>
        public static Int32 GetLightBarVersionIndex(Int32 myIndex)
        {
            Int32 Result = 0;

            if (myChipSet == ChipSet.Ite)
            {
                myIteKeyBoard.GetLightBarFirmwareVersion();
                if (myIndex == 2)
                {
                    Result = myIteKeyBoard.GetByteInBuffer(2);
                }
                else if (myIndex == 3)
                {
                    Result = myIteKeyBoard.GetByteInBuffer(3);
                }
            }
            else
            {
            }
            return Result;
        }
        /// <summary>
        /// Keyboard product ID text from the Ite object, or empty on Ione. GetFusionVersion
        /// compares it against lower-case hex IDs.
        /// </summary>
        public static String GetDeviceId()
        {
            String Result = String.Empty;
            if (myChipSet == ChipSet.Ite)
            {
                Result = myIteKeyBoard.GetProductId();
            }
            else
            {
            }
            return Result;
        }

        /// <summary>
        /// Vendor ID text for the Ite keyboard, or empty on Ione. Both keyboard version formatters
        /// compare it with 0414.
        /// </summary>
        public static String GetVendorId()
        {
            String Result = String.Empty;
            if (myChipSet == ChipSet.Ite)
            {
                Result = myIteKeyBoard.GetVendorId();
            }
            else
            {
            }
            return Result;
        }

        /// <summary>
        /// Second product ID from the Ite object, used by GetLightBarVersion to choose the
        /// light-bar format; empty on Ione.
        /// </summary>
        public static String GetDeviceId2()
        {
            String Result = String.Empty;
            if (myChipSet == ChipSet.Ite)
            {
                Result = myIteKeyBoard.GetProductId2();
            }
            else
            {
            }
            return Result;
        }

        /// <summary>
        /// Second vendor ID from the Ite object; empty on Ione.
        /// </summary>
        public static String GetVendorId2()
        {
            String Result = String.Empty;
            if (myChipSet == ChipSet.Ite)
            {
                Result = myIteKeyBoard.GetVendorId2();
            }
            else
            {
            }
            return Result;
        }
        /// <summary>
        /// Asks the Ione keyboard for its version. The text is stored only through SetIoneVersion
        /// and read back by GetIoneVersionFromVendorCode.
        /// </summary>
        public static void TriggerIoneVersion()
        { myIoneKeyBoard.TriggerGetIoneVersion(); }
        public static void SetIoneVersion(String myVersion)
        {  myIoneKeyBoard.Version = myVersion;  }

        /// <summary>
        /// Requests the Ione profile info. GetLightType, GetRGBcolor, GetBrightnessValue,
        /// GetSpeedValue and GetDirectionModeValue all read from the profile buffer.
        /// </summary>
        public static void GetIoneProfileInfo()
        { myIoneKeyBoard.GetProfileInfo(); }

        public static String GetIoneVersionFromVendorCode()
        { return myIoneKeyBoard.Version;}

        /// <summary>
        /// Reads the light-type byte from the profile buffer into FusionLightService. GetRGBcolor,
        /// GetSpeedValue and GetDirectionModeValue switch on that value, so it must be read before
        /// them.
        /// </summary>
        public static void GetLightType()
        { FusionLightService.myIoneLightType = (IoneLightType)myIoneKeyBoard.getByteFromProfileInfo((int)Ione_ProfileInfo.myLightType);}

        /// <summary>
        /// Copies the colour of the current light type from three consecutive profile bytes into
        /// FusionLightService. Each type keeps its own colour slot: type 1 reads bytes 19 to 21,
        /// and type 9 reads 53 to 55. Types with no case, such as 2, 6 and 15, leave the stored
        /// colour as it was before.
        /// </summary>
        public static void GetRGBcolor()
        {
            switch ((int)FusionLightService.myIoneLightType)
            {
                case 0:
                    {
                        FusionLightService.myRed = (byte)myIoneKeyBoard.getByteFromProfileInfo(14);
                        FusionLightService.myGreen = (byte)myIoneKeyBoard.getByteFromProfileInfo(15);
                        FusionLightService.myBlue = (byte)myIoneKeyBoard.getByteFromProfileInfo(16);
                        break;
                    }
                case 1:
                    {
                        FusionLightService.myRed = (byte)myIoneKeyBoard.getByteFromProfileInfo(19);
                        FusionLightService.myGreen = (byte)myIoneKeyBoard.getByteFromProfileInfo(20);
                        FusionLightService.myBlue = (byte)myIoneKeyBoard.getByteFromProfileInfo(21);
                        break;
                    }
                case 3:
                    {
                        FusionLightService.myRed = (byte)myIoneKeyBoard.getByteFromProfileInfo(26);
                        FusionLightService.myGreen = (byte)myIoneKeyBoard.getByteFromProfileInfo(27);
                        FusionLightService.myBlue = (byte)myIoneKeyBoard.getByteFromProfileInfo(28);
                        break;
                    }
                case 4:
                    {
                        FusionLightService.myRed = (byte)myIoneKeyBoard.getByteFromProfileInfo(31);
                        FusionLightService.myGreen = (byte)myIoneKeyBoard.getByteFromProfileInfo(32);
                        FusionLightService.myBlue = (byte)myIoneKeyBoard.getByteFromProfileInfo(33);
                        break;
                    }
                case 5:
                    {
                        FusionLightService.myRed = (byte)myIoneKeyBoard.getByteFromProfileInfo(36);
                        FusionLightService.myGreen = (byte)myIoneKeyBoard.getByteFromProfileInfo(37);
                        FusionLightService.myBlue = (byte)myIoneKeyBoard.getByteFromProfileInfo(38);
                        break;
                    }
                case 7:
                    {
                        FusionLightService.myRed = (byte)myIoneKeyBoard.getByteFromProfileInfo(42);
                        FusionLightService.myGreen = (byte)myIoneKeyBoard.getByteFromProfileInfo(43);
                        FusionLightService.myBlue = (byte)myIoneKeyBoard.getByteFromProfileInfo(44);
                        break;
                    }
                case 8:
                    {
                        FusionLightService.myRed = (byte)myIoneKeyBoard.getByteFromProfileInfo(47);
                        FusionLightService.myGreen = (byte)myIoneKeyBoard.getByteFromProfileInfo(48);
                        FusionLightService.myBlue = (byte)myIoneKeyBoard.getByteFromProfileInfo(49);
                        break;
                    }
                case 9:
                    {
                        FusionLightService.myRed = (byte)myIoneKeyBoard.getByteFromProfileInfo(53);
                        FusionLightService.myGreen = (byte)myIoneKeyBoard.getByteFromProfileInfo(54);
                        FusionLightService.myBlue = (byte)myIoneKeyBoard.getByteFromProfileInfo(55);
                        break;
                    }
                case 10:
                    {
                        FusionLightService.myRed = (byte)myIoneKeyBoard.getByteFromProfileInfo(58);
                        FusionLightService.myGreen = (byte)myIoneKeyBoard.getByteFromProfileInfo(59);
                        FusionLightService.myBlue = (byte)myIoneKeyBoard.getByteFromProfileInfo(60);
                        break;
                    }
                case 11:
                    {
                        FusionLightService.myRed = (byte)myIoneKeyBoard.getByteFromProfileInfo(64);
                        FusionLightService.myGreen = (byte)myIoneKeyBoard.getByteFromProfileInfo(65);
                        FusionLightService.myBlue = (byte)myIoneKeyBoard.getByteFromProfileInfo(66);
                        break;
                    }
                case 12:
                    {
                        FusionLightService.myRed = (byte)myIoneKeyBoard.getByteFromProfileInfo(69);
                        FusionLightService.myGreen = (byte)myIoneKeyBoard.getByteFromProfileInfo(70);
                        FusionLightService.myBlue = (byte)myIoneKeyBoard.getByteFromProfileInfo(71);
                        break;
                    }
                case 13:
                    {
                        FusionLightService.myRed = (byte)myIoneKeyBoard.getByteFromProfileInfo(75);
                        FusionLightService.myGreen = (byte)myIoneKeyBoard.getByteFromProfileInfo(76);
                        FusionLightService.myBlue = (byte)myIoneKeyBoard.getByteFromProfileInfo(77);
                        break;
                    }
                case 14:
                    {
                        FusionLightService.myRed = (byte)myIoneKeyBoard.getByteFromProfileInfo(83);
                        FusionLightService.myGreen = (byte)myIoneKeyBoard.getByteFromProfileInfo(84);
                        FusionLightService.myBlue = (byte)myIoneKeyBoard.getByteFromProfileInfo(85);
                        break;
                    }
                case 16:
                    {
                        FusionLightService.myRed = (byte)myIoneKeyBoard.getByteFromProfileInfo(93);
                        FusionLightService.myGreen = (byte)myIoneKeyBoard.getByteFromProfileInfo(94);
                        FusionLightService.myBlue = (byte)myIoneKeyBoard.getByteFromProfileInfo(95);
                        break;
                    }
                // Type 17 carries two colours: bytes 102 to 104 give the first and 105 to 107 the
                // second.
                case 17:
                    {
                        FusionLightService.myRed = (byte)myIoneKeyBoard.getByteFromProfileInfo(102);
                        FusionLightService.myGreen = (byte)myIoneKeyBoard.getByteFromProfileInfo(103);
                        FusionLightService.myBlue = (byte)myIoneKeyBoard.getByteFromProfileInfo(104);

                        FusionLightService.myRed2 = (byte)myIoneKeyBoard.getByteFromProfileInfo(105);
                        FusionLightService.myGreen2 = (byte)myIoneKeyBoard.getByteFromProfileInfo(106);
                        FusionLightService.myBlue2 = (byte)myIoneKeyBoard.getByteFromProfileInfo(107);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Brightness is profile byte 12 for every light type; UpdateIoneBrightnessValue writes to
        /// the same byte.
        /// </summary>
        public static void GetBrightnessValue()
        {
            FusionLightService.myIoneBrightness = (byte)myIoneKeyBoard.getByteFromProfileInfo(12);
        }

        /// <summary>
        /// Reads the raw speed byte for the current light type and turns it into a 0 to 100 slider
        /// value, (10 - raw) * 10, with raw values above 10 clamped to 10. Raw 3 gives 70, and raw
        /// 12 gives 0. UpdateSpeedValue and changeLightEffect_Details reverse this with 10 - speed
        /// / 10.
        /// </summary>
        public static void GetSpeedValue()
        {
            // Light types with no case keep this default, so they show speed 50.
            byte Result = 5;
            switch ((int)FusionLightService.myIoneLightType)
            {
                case 0:
                    {
                        // Type 0 has no speed byte; forcing raw 0 makes it show 100.
                        Result = 0;
                        break;
                    }
                case 1:
                    {
                        Result = (byte)myIoneKeyBoard.getByteFromProfileInfo(17);
                        break;
                    }
                case 2:
                    {
                        Result = (byte)myIoneKeyBoard.getByteFromProfileInfo(22);
                        break;
                    }
                case 3:
                    {
                        Result = (byte)myIoneKeyBoard.getByteFromProfileInfo(24);
                        break;
                    }
                case 4:
                    {
                        Result = (byte)myIoneKeyBoard.getByteFromProfileInfo(29);
                        break;
                    }
                case 5:
                    {
                        Result = (byte)myIoneKeyBoard.getByteFromProfileInfo(34);
                        break;
                    }
                case 6:
                    {
                        Result = (byte)myIoneKeyBoard.getByteFromProfileInfo(39);
                        break;
                    }
                case 7:
                    {
                        Result = (byte)myIoneKeyBoard.getByteFromProfileInfo(40);
                        break;
                    }
                case 8:
                    {
                        Result = (byte)myIoneKeyBoard.getByteFromProfileInfo(45);
                        break;
                    }
                case 9:
                    {
                        Result = (byte)myIoneKeyBoard.getByteFromProfileInfo(50);
                        break;
                    }
                case 10:
                    {
                        Result = (byte)myIoneKeyBoard.getByteFromProfileInfo(56);
                        break;
                    }
                case 11:
                    {
                        Result = (byte)myIoneKeyBoard.getByteFromProfileInfo(61);
                        break;
                    }
                case 12:
                    {
                        Result = (byte)myIoneKeyBoard.getByteFromProfileInfo(67);
                        break;
                    }
                case 13:
                    {
                        Result = (byte)myIoneKeyBoard.getByteFromProfileInfo(72);
                        break;
                    }
                case 14:
                    {
                        Result = (byte)myIoneKeyBoard.getByteFromProfileInfo(81);
                        break;
                    }
                case 15:
                    {
                        Result = (byte)myIoneKeyBoard.getByteFromProfileInfo(90);
                        break;
                    }
                case 16:
                    {
                        Result = (byte)myIoneKeyBoard.getByteFromProfileInfo(91);
                        break;
                    }
                case 17:
                    {
                        Result = (byte)myIoneKeyBoard.getByteFromProfileInfo(99);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            // The clamp keeps 10 - Result from going negative: raw 15 would otherwise give -50.
            if (Result > 10)
            {
                Result = 10;
            }
            FusionLightService.myIoneSpeed = (10 - Result) * 10;
        }
        /// <summary>
        /// Decodes the direction and mode bytes of the current light type into FusionLightService.
        /// Depending on the type it sets the direction, the mode, both, or nothing, so any field it
        /// leaves alone keeps its value from an earlier type.
        /// </summary>
        public static void GetDirectionModeValue()
        {
            byte Value = 0;

            switch (FusionLightService.myIoneLightType)
            {
                case IoneLightType.myBreath:
                    {
                        Value = (byte)myIoneKeyBoard.getByteFromProfileInfo((int)Ione_ProfileInfo.myBreathStyle);
                        // Breath style 2 means symmetrical and 3 means asymmetrical; any other
                        // byte leaves the previous direction in place. setNewDirection writes the
                        // same pair back.
                        if (Value == 02)
                        {
                            FusionLightService.myIoneDirection = IoneDirection.mySymertrical;
                        }
                        else if (Value == 03)
                        {
                            FusionLightService.myIoneDirection = IoneDirection.myAsymertrical;
                        }
                        break;
                    }
                case IoneLightType.myWave:
                    {
                        // The mode byte is cast straight to IoneMode with no range check, so a
                        // byte outside the named members becomes an unnamed enum value.
                        FusionLightService.myIoneMode = (IoneMode)myIoneKeyBoard.getByteFromProfileInfo((int)Ione_ProfileInfo.myWaveMode);
                        break;
                    }
                case IoneLightType.myMix:
                    {
                        Value = (byte)myIoneKeyBoard.getByteFromProfileInfo((int)Ione_ProfileInfo.myMixModeExtention);

                        // Only byte 1 means descending. 0 and every other value read as ascending,
                        // matching the 1 and 0 that setNewDirection writes.
                        if (Value == 01)
                        {
                            FusionLightService.myIoneDirection = IoneDirection.myDescending;
                        }
                        else
                        {
                            FusionLightService.myIoneDirection = IoneDirection.myAscending;
                        }
                        FusionLightService.myIoneMode = (IoneMode)myIoneKeyBoard.getByteFromProfileInfo((int)Ione_ProfileInfo.myMixMode);
                        break;
                    }
                case IoneLightType.myRipple:
                    {
                        FusionLightService.myIoneMode = (IoneMode)myIoneKeyBoard.getByteFromProfileInfo((int)Ione_ProfileInfo.myRippleMode);
                        break;
                    }
                case IoneLightType.myRaindrop:
                    {
                        Value = (byte)myIoneKeyBoard.getByteFromProfileInfo((int)Ione_ProfileInfo.myRaindropDirection);
                        // The raindrop byte is cast to IoneDirection without translation.
                        FusionLightService.myIoneDirection = (IoneDirection)Value;
                        break;
                    }

                case IoneLightType.myCaltrop:
                    {
                        FusionLightService.myIoneMode = (IoneMode)myIoneKeyBoard.getByteFromProfileInfo((int)Ione_ProfileInfo.myCaltropMode);
                        break;
                    }
                case IoneLightType.myWander:
                    {
                        Value = (byte)myIoneKeyBoard.getByteFromProfileInfo((int)Ione_ProfileInfo.myWanderDirection);
                        if (Value == 01)
                        {
                            FusionLightService.myIoneDirection = IoneDirection.myDescending;
                        }
                        else
                        {
                            FusionLightService.myIoneDirection = IoneDirection.myAscending;
                        }
                        FusionLightService.myIoneMode = (IoneMode)myIoneKeyBoard.getByteFromProfileInfo((int)Ione_ProfileInfo.myWanderMode);
                        break;
                    }
                // These types have no direction or mode byte, so nothing is read.
                case IoneLightType.myNone:
                    {
                        break;
                    }
                case IoneLightType.mySpiral:
                    {
                        break;
                    }
                case IoneLightType.myWayward:
                    {
                        break;
                    }
                case IoneLightType.myDoubleSpark:
                    {
                        Value = (byte)myIoneKeyBoard.getByteFromProfileInfo((int)Ione_ProfileInfo.myDoubleSparkDirection);
                        if (Value == 01)
                        {
                            FusionLightService.myIoneDirection = IoneDirection.myDescending;
                        }
                        else
                        {
                            FusionLightService.myIoneDirection = IoneDirection.myAscending;
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }
        /// <summary>
        /// Sets the light type from an index from 0 to 20 by direct cast and returns the resulting
        /// type as an int. An index outside that range leaves the current type in place and returns
        /// it, so 25 returns whatever was set before.
        /// </summary>
        public static int UpdateIoneLightType(int index)
        {

            switch (index)
            {
                case 0:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)0;
                        break;
                    }
                case 1:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)1;
                        break;
                    }
                case 2:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)2;
                        break;
                    }
                case 3:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)3;
                        break;
                    }
                case 4:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)4;
                        break;
                    }
                case 5:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)5;
                        break;
                    }
                case 6:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)6;
                        break;
                    }
                case 7:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)7;
                        break;
                    }
                case 8:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)8;
                        break;
                    }
                case 9:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)9;
                        break;
                    }
                case 10:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)10;
                        break;
                    }
                case 11:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)11;
                        break;
                    }
                case 12:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)12;
                        break;
                    }
                case 13:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)13;
                        break;
                    }
                case 14:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)14;
                        break;
                    }
                case 15:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)15;
                        break;
                    }
                case 16:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)16;
                        break;
                    }
                case 17:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)17;
                        break;
                    }
                case 18:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)18;
                        break;
                    }
                case 19:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)19;
                        break;
                    }
                case 20:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)20;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            return (int)FusionLightService.myIoneLightType;
        }

        /// <summary>
        /// Maps a list-view row to a light type. Rows 0 to 10 and 18 to 20 map to the same number.
        /// Rows 11, 12 and 13 map to 12, 13 and 14, row 14 maps to 16, and rows 15, 16 and 17 all
        /// map to 17. No row maps to type 11 or 15, and an out-of-range row leaves the type
        /// unchanged.
        /// </summary>
        public static void UpdateIoneLightTypeByListView(int index)
        {

            switch (index)
            {
                case 0:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)0;
                        break;
                    }
                case 1:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)1;
                        break;
                    }
                case 2:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)2;
                        break;
                    }
                case 3:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)3;
                        break;
                    }
                case 4:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)4;
                        break;
                    }
                case 5:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)5;
                        break;
                    }
                case 6:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)6;
                        break;
                    }
                case 7:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)7;
                        break;
                    }
                case 8:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)8;
                        break;
                    }
                case 9:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)9;
                        break;
                    }
                case 10:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)10;
                        break;
                    }
                case 11:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)12;
                        break;
                    }
                case 12:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)13;
                        break;
                    }
                case 13:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)14;
                        break;
                    }
                case 14:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)16;
                        break;
                    }
                case 15:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)17;
                        break;
                    }
                case 16:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)17;
                        break;
                    }
                case 17:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)17;
                        break;
                    }
                case 18:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)18;
                        break;
                    }
                case 19:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)19;
                        break;
                    }
                case 20:
                    {
                        FusionLightService.myIoneLightType = (IoneLightType)20;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Sends the whole current effect from FusionLightService to the Ione keyboard in one call,
        /// converting the slider speed back to the device scale. Speed 70 gives 3, and 75 also
        /// gives 3 because of integer division.
        /// </summary>
        public static void changeLightEffect_Details(byte index, string effect)
        {
            byte mySpeed = (byte)(10 - FusionLightService.myIoneSpeed / 10);
            // For Wayward the direction argument becomes a flag: 0 when the direction is
            // descending or ascending, and 1 for any other direction value.
            if (FusionLightService.myIoneLightType == IoneLightType.myWayward)//music mode
            {
                if ((FusionLightService.myIoneDirection == IoneDirection.myDescending) || ((FusionLightService.myIoneDirection == IoneDirection.myAscending)))
                {
                    myIoneKeyBoard.ChangeLightEffect_Details(FusionLightService.myIoneLightType, FusionLightService.myRed, FusionLightService.myGreen, FusionLightService.myBlue, (byte)FusionLightService.myIoneBrightness, mySpeed, (byte)0x00, (byte)FusionLightService.myIoneMode);
                }
                else
                {
                    myIoneKeyBoard.ChangeLightEffect_Details(FusionLightService.myIoneLightType, FusionLightService.myRed, FusionLightService.myGreen, FusionLightService.myBlue, (byte)FusionLightService.myIoneBrightness, mySpeed, (byte)0x01, (byte)FusionLightService.myIoneMode);
                }
            }
            else
            {
                myIoneKeyBoard.ChangeLightEffect_Details(FusionLightService.myIoneLightType, FusionLightService.myRed, FusionLightService.myGreen, FusionLightService.myBlue, (byte)FusionLightService.myIoneBrightness, mySpeed,(byte) FusionLightService.myIoneDirection, (byte)FusionLightService.myIoneMode);
            }
        }
        /// <summary>
        /// Writes the brightness into byte 12 of the profile buffer and sends the buffer. The int
        /// is truncated to a byte, so 300 becomes 44.
        /// </summary>
        public static void UpdateIoneBrightnessValue()
        {
            myIoneKeyBoard.setByteIntoProfileInfo(12, (byte)FusionLightService.myIoneBrightness);
            myIoneKeyBoard.UpdateProfileInfo();
        }

        /// <summary>
        /// Requests the profile info before setting the brightness and sending the buffer through
        /// UpdateIoneBrightnessValue. The 65 ms sleep separates the read request from the write.
        /// </summary>
        public static void SetNewIoneBrightness(int myBrightnessValue)
        {
            myIoneKeyBoard.GetProfileInfo();
            FusionLightService.myIoneBrightness = myBrightnessValue;
            System.Threading.Thread.Sleep(65);
            UpdateIoneBrightnessValue();
        }

        /// <summary>
        /// Stores the new slider speed, converts it to the device scale with 10 - speed / 10, and
        /// writes it to the speed byte of the current light type, the same byte GetSpeedValue
        /// reads. Speed 100 writes 0, and speed 0 writes 10.
        /// </summary>
        public static void UpdateSpeedValue(int newSpeed)
        {
            myIoneKeyBoard.GetProfileInfo();
            byte Result = 0;
            FusionLightService.myIoneSpeed = newSpeed;
            Result = (byte)(10 - FusionLightService.myIoneSpeed / 10);
            int myIndex = -1;
            switch ((int)FusionLightService.myIoneLightType)
            {
                case 1:
                    {
                        myIndex = 17;
                        break;
                    }
                case 2:
                    {
                        myIndex = 22;
                        break;
                    }
                case 3:
                    {
                        myIndex = 24;
                        break;
                    }
                case 4:
                    {
                        myIndex = 29;
                        break;
                    }
                case 5:
                    {
                        myIndex = 34;
                        break;
                    }
                case 6:
                    {
                        myIndex = 39;
                        break;
                    }
                case 7:
                    {
                        myIndex = 40;
                        break;
                    }
                case 8:
                    {
                        myIndex = 45;
                        break;
                    }
                case 9:
                    {
                        myIndex = 50;
                        break;
                    }
                case 10:
                    {
                        myIndex = 56;
                        break;
                    }
                case 11:
                    {
                        myIndex = 61;
                        break;
                    }
                case 12:
                    {
                        myIndex = 67;
                        break;
                    }
                case 13:
                    {
                        myIndex = 72;
                        break;
                    }
                case 14:
                    {
                        myIndex = 81;
                        break;
                    }
                case 15:
                    {
                        myIndex = 90;
                        break;
                    }
                case 16:
                    {
                        myIndex = 91;
                        break;
                    }
                case 17:
                    {
                        myIndex = 99;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            // Types with no speed byte, including type 0, leave the buffer untouched, but the
            // profile is still sent back.
            if (myIndex >= 0)
            {
                myIoneKeyBoard.setByteIntoProfileInfo(myIndex, Result);
            }
            myIoneKeyBoard.UpdateProfileInfo();
        }

        /// <summary>
        /// Stores the direction in FusionLightService, then encodes it into the profile byte of the
        /// current light type and sends the profile. The encoding differs by type. Breath writes 2
        /// for symmetrical and 3 for asymmetrical, raindrop writes 2 for asymmetrical and 3 for
        /// symmetrical, and the two-way types write 1 for descending and 0 for anything else.
        /// </summary>
        public static void setNewDirection(int myDirection1)
        {
            myIoneKeyBoard.GetProfileInfo();
            IoneDirection myDirection = (IoneDirection)myDirection1;
            FusionLightService.myIoneDirection = myDirection;
            byte Index = 0;
            byte Value = 0;
            // Starts as the raw enum value, which is written whenever a case below does not
            // replace it, for example a breath direction that is neither symmetrical nor
            // asymmetrical.
            Value = (byte)myDirection;
            switch (FusionLightService.myIoneLightType)
            {
                case IoneLightType.myBreath:
                    {
                        Index = (byte)Ione_ProfileInfo.myBreathStyle;
                        if (myDirection == IoneDirection.mySymertrical)
                        {
                            Value = 2;
                        }
                        else if (myDirection == IoneDirection.myAsymertrical)
                        {
                            Value = 3;
                        }
                        break;
                    }
                case IoneLightType.myMix:
                    {
                        if (myDirection == IoneDirection.myDescending)
                        {
                            Value = 01;
                        }
                        else
                        {
                            Value = 00;
                        }
                        Index = (byte)Ione_ProfileInfo.myMixModeExtention;
                        break;
                    }
                case IoneLightType.myRaindrop:
                    {
                        Index = (byte)Ione_ProfileInfo.myRaindropDirection;
                        if (myDirection == IoneDirection.myAsymertrical)
                        {
                            Value = 2;
                        }
                        else if (myDirection == IoneDirection.mySymertrical)
                        {
                            Value = 3;
                        }
                        break;
                    }
                case IoneLightType.myWander:
                    {
                        if (myDirection == IoneDirection.myDescending)
                        {
                            Value = 01;
                        }
                        else
                        {
                            Value = 00;
                        }
                        Index = (byte)Ione_ProfileInfo.myWanderDirection;
                        break;
                    }

                // ConverlleWave writes its 1/0 direction code into the byte indexed by
                // myWanderMode.
                case IoneLightType.myConverlleWave:
                    {
                        if (myDirection == IoneDirection.myDescending)
                        {
                            Value = 01;
                        }
                        else
                        {
                            Value = 00;
                        }
                        Index = (byte)Ione_ProfileInfo.myWanderMode;
                        break;
                    }
                case IoneLightType.mySpiral:
                    {
                        break;
                    }
                case IoneLightType.myWayward:
                    {
                        break;
                    }
                case IoneLightType.myDoubleSpark:
                    {
                        Index = (byte)Ione_ProfileInfo.myDoubleSparkDirection;
                        if (myDirection == IoneDirection.myDescending)
                        {
                            Value = 01;
                        }
                        else
                        {
                            Value = 00;
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            myIoneKeyBoard.setByteIntoProfileInfo(Index, Value);
            myIoneKeyBoard.UpdateProfileInfo();
        }


        /// <summary>
        /// Resets the Ite key matrix to its default; Ione machines ignore the call.
        /// </summary>
        public static void restoreDefaultKeyMatrix()
        {  
            if (myChipSet == ChipSet.Ite)
            {
                myIteKeyBoard.restoreDefaultKeyMatrix();
            }
        }

        /// <summary>
        /// Ite-only debug variant of the reset above.
        /// </summary>
        public static void restoreDefaultKeyMatrixDebug0()
        {
            if (myChipSet == ChipSet.Ite)
            {
                myIteKeyBoard.restoreDefaultKeyMatrixDebug0();
            }
        }
        
        /// <summary>
        /// Returns the Ite key-matrix type without a chip-set check, so it needs a non-null Ite
        /// object. The key-matrix and macro wrappers below have the same requirement.
        /// </summary>
        public static int getVeKeyMatrixType()
        {
             return myIteKeyBoard.getKeyMatrixType();
        }

        public static void LoadKeyMatrixValue()
        {
            myIteKeyBoard.LoadKeyMatrixValue();
        }

        public static void OutputKyeMatrix()
        {
            myIteKeyBoard.OutputKyeMatrix();
        }

        /// <summary>
        /// Overwrites the Data and Name of each key-matrix profile whose ID attribute matches. It
        /// also stamps the profile's Created, Selected and Direction children with the current
        /// local time as yyyyMMddHHmmss, fourteen digits that sort as text in time order. Every
        /// matching profile is updated, and if none matches the file is saved unchanged.
        /// </summary>
        public static void SetKeyMatrixProfileXml(string realProfileId, string myMatrix, string profileName)
        {
            // On first use the default file is extracted from the embedded resource into the
            // working directory, and later loads and saves go to that copy.
            if (!File.Exists("ProfileMatrixData.xml"))
            {
                _assembly = System.Reflection.Assembly.GetExecutingAssembly();
                using (StreamReader reader = new StreamReader(_assembly.GetManifestResourceStream("KeyboardDomainLogic.Dlls.ProfileMatrixData.xml")))
                {
                    using (StreamWriter sw = new StreamWriter("ProfileMatrixData.xml", false))
                    {
                        sw.Write(reader.ReadToEnd());
                    }
                }
            }
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load("ProfileMatrixData.xml");
            // Profiles are the children of the root Company element. Each child is cast to
            // XmlElement, so a comment or text node there throws InvalidCastException.
            XmlNodeList xnlSoftware = xmlDoc.SelectSingleNode("Company").ChildNodes;
            string ID = "1";
            foreach (XmlNode item in xnlSoftware)
            {
                XmlElement xe = (XmlElement)item;
                ID = xe.GetAttribute("ID");
                if (realProfileId == ID)
                {
                    foreach (XmlNode xn in xe.ChildNodes)
                    {

                        XmlElement xnSon = (XmlElement)xn;
                        if (xnSon.Name == "Data")
                        {
                            xnSon.InnerText = myMatrix;
                        }
                        else if (xnSon.Name == "Name")
                        {
                            xnSon.InnerText = profileName;
                        }
                        else if (xnSon.Name == "Created")
                        {
                            xnSon.InnerText = DateTime.Now.ToString("yyyyMMddHHmmss");
                        }
                        else if (xnSon.Name == "Selected")
                        {
                            xnSon.InnerText = DateTime.Now.ToString("yyyyMMddHHmmss");
                        }
                        else if (xnSon.Name == "Direction")
                        {
                            xnSon.InnerText = DateTime.Now.ToString("yyyyMMddHHmmss");
                        }
                    }
                }
            }
            // Saving rewrites the whole file even when no profile matched.
            xmlDoc.Save("ProfileMatrixData.xml");
        }
        /// <summary>
        /// Marks a lighting profile as selected now. If the profile has a Selected child, that
        /// child gets the timestamp; otherwise the timestamp goes into the Data text. Nothing
        /// happens when ProfileData.xml does not exist.
        /// </summary>
        public static void UpdateProfileSelectedDateXml(string realProfileId)
        {
            if (!File.Exists("ProfileData.xml"))
            {
                return;
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load("ProfileData.xml");
            XmlNodeList xnlSoftware = xmlDoc.SelectSingleNode("Company").ChildNodes;
            string ID = "1";

            bool bFind = false;
            foreach (XmlNode item in xnlSoftware)
            {
                XmlElement xe = (XmlElement)item;
                ID = xe.GetAttribute("ID");
                if (realProfileId == ID)
                {
                    foreach (XmlNode xn in xe.ChildNodes)
                    {

                        XmlElement xnSon = (XmlElement)xn;
                        if (xnSon.Name == "Selected")
                        {
                            xnSon.InnerText = DateTime.Now.ToString("yyyyMMddHHmmss");
                            bFind = true;
                            break;
                        }
                    }
                }
            }

            // Fallback for profiles without a Selected child: the Data text is treated as fields
            // separated by |.
            if (!bFind)
            {
                foreach (XmlNode item in xnlSoftware)
                {
                    XmlElement xe = (XmlElement)item;
                    ID = xe.GetAttribute("ID");
                    if (realProfileId == ID)
                    {
                        foreach (XmlNode xn in xe.ChildNodes)
                        {
                            XmlElement xnSon = (XmlElement)xn;
                            if (xnSon.Name == "Data")
                            {
                                string myPara = xnSon.InnerText;
                                if (myPara.IndexOf("|") > -1)
                                {
                                    string[] myParaArr = myPara.Split('|');
                                    // With five fields the last is replaced, so a|b|c|d|old
                                    // becomes a|b|c|d|<now>. Any other field count that contains a
                                    // pipe gets the timestamp appended, so a|b|c becomes
                                    // a|b|c|<now>.
                                    if (myParaArr.Length == 5)
                                    {
                                        xnSon.InnerText = myParaArr[0] + "|" + myParaArr[1] + "|" + myParaArr[2] + "|" + myParaArr[3] + "|" + DateTime.Now.ToString("yyyyMMddHHmmss");
                                    }
                                    else
                                    {
                                        xnSon.InnerText = myPara + "|" + DateTime.Now.ToString("yyyyMMddHHmmss");
                                    }

                                }
                                else
                                {
                                    // Data with no pipe is replaced outright by three RGB triples,
                                    // a 0 field and the timestamp, discarding the old text.
                                    xnSon.InnerText = "255,0,0|0,255,0|0,0,255|0|" + DateTime.Now.ToString("yyyyMMddHHmmss");
                                }
                                bFind = true;
                                break;
                            }
                        }
                    }
                }
            }
            xmlDoc.Save("ProfileData.xml");
        }

        /// <summary>
        /// Applies the same selection stamp to key-matrix profiles; without a Selected child, the
        /// Direction child gets the timestamp instead. The file is not created when it is missing.
        /// </summary>
        public static void UpdateKeyMatrixProfileSelectedDateXml(string realProfileId)
        {
            if (!File.Exists("ProfileMatrixData.xml"))
            {
                return;
            }
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load("ProfileMatrixData.xml");
            XmlNodeList xnlSoftware = xmlDoc.SelectSingleNode("Company").ChildNodes;
            string ID = "1";

            bool bFind = false;
            foreach (XmlNode item in xnlSoftware)
            {
                XmlElement xe = (XmlElement)item;
                ID = xe.GetAttribute("ID");
                if (realProfileId == ID)
                {
                    foreach (XmlNode xn in xe.ChildNodes)
                    {

                        XmlElement xnSon = (XmlElement)xn;
                        if (xnSon.Name == "Selected")
                        {
                            xnSon.InnerText = DateTime.Now.ToString("yyyyMMddHHmmss");
                            bFind = true;
                            break;
                        }
                    }
                }
            }

            if (!bFind)
            {
                foreach (XmlNode item in xnlSoftware)
                {
                    XmlElement xe = (XmlElement)item;
                    ID = xe.GetAttribute("ID");
                    if (realProfileId == ID)
                    {
                        foreach (XmlNode xn in xe.ChildNodes)
                        {
                            XmlElement xnSon = (XmlElement)xn;
                            if (xnSon.Name == "Direction")
                            {
                                xnSon.InnerText = DateTime.Now.ToString("yyyyMMddHHmmss");
                                break;
                            }
                        }
                    }
                }
            }
            xmlDoc.Save("ProfileMatrixData.xml");
        }
        /// <summary>
        /// Replaces only the Data text of matching key-matrix profiles, leaving the name and
        /// timestamps alone. It returns without creating the file when the file is missing.
        /// </summary>
        public static void UpdateKeyMatrixProfileXml(string realProfileId, string myMatrix, string profileName)
        {
            if (!File.Exists("ProfileMatrixData.xml"))
            {
                return;
            }
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load("ProfileMatrixData.xml");
            XmlNodeList xnlSoftware = xmlDoc.SelectSingleNode("Company").ChildNodes;
            string ID = "1";
            foreach (XmlNode item in xnlSoftware)
            {
                XmlElement xe = (XmlElement)item;
                ID = xe.GetAttribute("ID");
                if (realProfileId == ID)
                {
                    foreach (XmlNode xn in xe.ChildNodes)
                    {

                        XmlElement xnSon = (XmlElement)xn;
                        if (xnSon.Name == "Data")
                        {
                            xnSon.InnerText = myMatrix;
                            break;
                        }
                    }
                }
            }
            xmlDoc.Save("ProfileMatrixData.xml");
        }
        /// <summary>
        /// Same as SetKeyMatrixProfileXml but for DefaultMatrixData.xml, extracted from its own
        /// embedded resource when missing. Only Data, Name and Created are written.
        /// </summary>
        public static void SetDefaultKeyMatrixXml(string realProfileId, string myMatrix, string profileName)
        {
            if (!File.Exists("DefaultMatrixData.xml"))
            {
                _assembly = System.Reflection.Assembly.GetExecutingAssembly();
                using (StreamReader reader = new StreamReader(_assembly.GetManifestResourceStream("KeyboardDomainLogic.Dlls.DefaultMatrixData.xml")))
                {
                    using (StreamWriter sw = new StreamWriter("DefaultMatrixData.xml", false))
                    {
                        sw.Write(reader.ReadToEnd());
                    }
                }
            }
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load("DefaultMatrixData.xml");
            XmlNodeList xnlSoftware = xmlDoc.SelectSingleNode("Company").ChildNodes;
            string ID = "1";
            foreach (XmlNode item in xnlSoftware)
            {
                XmlElement xe = (XmlElement)item;
                ID = xe.GetAttribute("ID");
                if (realProfileId == ID)
                {
                    foreach (XmlNode xn in xe.ChildNodes)
                    {

                        XmlElement xnSon = (XmlElement)xn;
                        if (xnSon.Name == "Data")
                        {
                            xnSon.InnerText = myMatrix;
                        }
                        else if (xnSon.Name == "Name")
                        {
                            xnSon.InnerText = profileName;
                        }
                        else if (xnSon.Name == "Created")
                        {
                            xnSon.InnerText = DateTime.Now.ToString("yyyyMMddHHmmss");
                        }
                    }
                }
            }
            xmlDoc.Save("DefaultMatrixData.xml");
        }

        public static String returnCurrentProfileKeyMatrix()
        {
            return myIteKeyBoard.returnCurrentProfileKeyMatrix();
        }
        /// <summary>
        /// Returns the Data text of the first profile with a matching ID, or an empty string when
        /// no profile or Data child matches. The file must already exist, because unlike the
        /// setters this does not extract the embedded default.
        /// </summary>
        public static String LoadProfileMatrixFromXml(String profileIndex)
        {
            String myReult = String.Empty;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load("ProfileMatrixData.xml");
            foreach (XmlNode xn in xmlDoc.SelectSingleNode("Company").ChildNodes)
            {
                XmlElement xe = (XmlElement)xn;
                if (profileIndex == xe.GetAttribute("ID"))
                {
                    foreach (XmlNode xn1 in xe.ChildNodes)
                    {
                        XmlElement xe1 = (XmlElement)xn1;
                        if (xe1.Name == "Data")
                        {
                            myReult = xe1.InnerText;
                            break;
                        }

                    }
                    // Stops at the first matching ID even when it has no Data child, so a
                    // duplicate ID later in the file is never read.
                    break;
                }
            }
            return myReult;
        }


        /// <summary>
        /// Same lookup as LoadProfileMatrixFromXml, against DefaultMatrixData.xml, which must also
        /// already exist.
        /// </summary>
        public static String LoadDefaultMatrixFromXml(String profileIndex)
        {
            String myReult = String.Empty;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load("DefaultMatrixData.xml");
            foreach (XmlNode xn in xmlDoc.SelectSingleNode("Company").ChildNodes)
            {
                XmlElement xe = (XmlElement)xn;
                if (profileIndex == xe.GetAttribute("ID"))
                {
                    foreach (XmlNode xn1 in xe.ChildNodes)
                    {
                        XmlElement xe1 = (XmlElement)xn1;
                        if (xe1.Name == "Data")
                        {
                            myReult = xe1.InnerText;
                            break;
                        }

                    }
                    break;
                }
            }
            return myReult;
        }

        /// <summary>
        /// Hands the whole matrix string to the Ite object without a chip-set check.
        /// </summary>
        public static void UpdateMatrixAll(String matrixData)
        {
            myIteKeyBoard.UpdateMatrixAll(matrixData);
        }
        public static void SetKeyMatrixValue()
        {
            myIteKeyBoard.SetKeyMatrixValue();
        }

        /// <summary>
        /// Reads basic macro number basicMacroIndex from the keyboard firmware through the Ite
        /// object; SetMacroContent4Basic writes one back.
        /// </summary>
        public static void GetMacroContent4Basic(int basicMacroIndex)
        {
            myIteKeyBoard.ReadMacroContentFromFW(basicMacroIndex);
        }

        public static void SetMacroContent4Basic(int basicMacroIndex, string MacroContent1)
        {
            myIteKeyBoard.SetMacroContentToFW(basicMacroIndex, MacroContent1);
        }

        /// <summary>
        /// Ite8910, ITE and ite are aliases with Ite's value 0, so they compare equal to Ite, and
        /// switch cases on two of them would not compile. The other members take values 1 to 8 in
        /// order.
        /// </summary>
        public  enum ChipSet
        {
            Ite,
            Ione,
            Gen2, Nuvoton, ChipSet0, CIO, HID, NUVO, AU6616,
            Ite8910 = Ite, ITE = Ite, ite = Ite
        }

        /// <summary>
        /// Only Normal, AllWhite and ZoneRgb, values 0 to 2, are assigned in this file; the
        /// remaining members number upward from 3.
        /// </summary>
        public enum YEKeyboard
        {
            Normal,
            AllWhite,
            ZoneRgb,
            XE, EXT, WE, Digital, Cool, NewGen, Gen2, EC1, BR, y7000, Kb_Lightbar, Classic, KsIteYE2023, DIKB,
            Unused, Type4, HID_65, YEKb, C_YEKb, Y710P, HS2
        }

        /// <summary>
        /// Native light-bar device handle from the Ite object, returned as a pointer-sized integer
        /// without a chip-set check.
        /// </summary>
        public static nint GetLightbarHandle()
        {
           return myIteKeyBoard.GetLightbarHandle();
        }

        /// <summary>
        /// Native keyboard device handle from the Ite object, with the same requirement for a
        /// non-null Ite object.
        /// </summary>
        public static nint GetKeyboardHandle()
        {
            return myIteKeyBoard.GetKeyboardHandle();
        }
    }
}
