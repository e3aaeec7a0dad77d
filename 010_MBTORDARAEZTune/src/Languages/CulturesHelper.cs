/*
 * Resolves a requested locale name to a supported culture and the pack URI of its XAML string
 * dictionary, and reads localized strings from WPF resources by key. ToFileName tries an exact
 * SupportedCultures match, then an alias table, then the en-US default, and builds a URI from
 * ProjectName, folder, prefix and culture. Each static Get*Text method lists the keys for one part
 * of the UI and passes them to RetrieveText. RetrieveText looks up each key with TryFindResource
 * on the given element and fills the caller's dictionary with only the non-blank strings. The
 * OverclockWarningText overloads then turn such a dictionary into an OverclockWarningComboString.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;

namespace MB.TORDARA.EZTune.Languages
{
    /// <summary>
    /// Instance members resolve locales and build resource file names. The static text methods need
    /// no instance and share no state, so they can be called from any element that can see the
    /// loaded string dictionary.
    /// </summary>
    class CulturesHelper
    {
        /// <summary>
        /// Each TXT_KEY_ value is a resource key looked up with TryFindResource, so it must equal
        /// the key of a string entry in the language XAML files. The constant name and its value
        /// need not agree: the FAN and TEMPERATURE category constants point at FAN_TITLE_ keys.
        /// </summary>
        public const string TXT_KEY_COMMON_APPLY = "COMMON_APPLY";
        public const string TXT_KEY_COMMON_DEFAULT = "COMMON_DEFAULT";
        public const string TXT_KEY_COMMON_RESET = "COMMON_RESET";
        public const string TXT_KEY_COMMON_OK = "COMMON_OK";
        public const string TXT_KEY_COMMON_YES = "COMMON_YES";
        public const string TXT_KEY_COMMON_NO = "COMMON_NO";
        public const string TXT_KEY_COMMON_DO_NOT_SHOW_AGAIN = "COMMON_DO_NOT_SHOW_AGAIN";
        //Frequency List
        public const string TXT_KEY_PERFORMANCE_CATEGORY_FREQUENCY = "PERFORMANCE_CATEGORY_FREQUENCY";

        //Memory List
        public const string TXT_KEY_PERFORMANCE_CATEGORY_MEMORY = "PERFORMANCE_CATEGORY_MEMORY";

        //Memory Timing
        public const string TXT_KEY_PERFORMANCE_CATEGORY_MEMORY_TIMING = "PERFORMANCE_CATEGORY_MEMORY_TIMING";

        //Memory SPD
        public const string TXT_KEY_PERFORMANCE_CATEGORY_MEMORY_SPD = "PERFORMANCE_CATEGORY_MEMORY_SPD";

        //Power and Voltage
        public const string TXT_KEY_PERFORMANCE_CATEGORY_POWER_AND_VOLTAGE = "PERFORMANCE_CATEGORY_POWER_AND_VOLTAGE";
        public const string TXT_KEY_PERFORMANCE_CATEGORY_POWER = "PERFORMANCE_CATEGORY_POWER";
        public const string TXT_KEY_PERFORMANCE_CATEGORY_VOLTAGE = "PERFORMANCE_CATEGORY_VOLTAGE";

        //FAN
        public const string TXT_KEY_PERFORMANCE_CATEGORY_FAN = "FAN_TITLE_FAN";

        //Temperature
        public const string TXT_KEY_PERFORMANCE_CATEGORY_TEMPERATURE = "FAN_TITLE_TEMPERATURE";

        // Title
        public const string TXT_KEY_PERFORMANCE_TITLE_OC_MODE        = "PERFORMANCE_TITLE_OC_MODE";
        /// <summary>
        /// Title keys are grouped per UI area. Several Get*Text methods request some of them, and
        /// one key can appear in more than one of those requests, as
        /// TXT_KEY_PERFORMANCE_CATEGORY_MEMORY does.
        /// </summary>
        public const string TXT_KEY_PERFORMANCE_TITLE_STATUS         = "PERFORMANCE_TITLE_STATUS";
        public const string TXT_KEY_PERFORMANCE_TITLE_WARNING        = "PERFORMANCE_TITLE_WARNING";
        public const string TXT_KEY_PERFORMANCE_TITLE_CPU            = "PERFORMANCE_TITLE_CPU";
        public const string TXT_KEY_PERFORMANCE_TITLE_CPU_CLOCK      = "PERFORMANCE_TITLE_CPU_CLOCK";
        public const string TXT_KEY_PERFORMANCE_TITLE_CPU_VOLTAGE    = "PERFORMANCE_TITLE_CPU_VOLTAGE";
        public const string TXT_KEY_PERFORMANCE_TITLE_CPU_BCLK       = "PERFORMANCE_TITLE_CPU_BCLK";
        public const string TXT_KEY_PERFORMANCE_TITLE_CPU_RATIO      = "PERFORMANCE_TITLE_CPU_RATIO";
        public const string TXT_KEY_PERFORMANCE_TITLE_CPU_ATOM_RATIO = "PERFORMANCE_TITLE_CPU_ATOM_RATIO";

        public const string TXT_KEY_PERFORMANCE_TITLE_CPU_CODENAME        = "PERFORMANCE_TITLE_CPU_CODENAME";
        public const string TXT_KEY_PERFORMANCE_TITLE_CPU_SOCKET          = "PERFORMANCE_TITLE_CPU_SOCKET";
        public const string TXT_KEY_PERFORMANCE_TITLE_CPU_TECHNOLOGY      = "PERFORMANCE_TITLE_CPU_TECHNOLOGY";
        public const string TXT_KEY_PERFORMANCE_TITLE_CPU_SPECIFICATION   = "PERFORMANCE_TITLE_CPU_SPECIFICATION";
        public const string TXT_KEY_PERFORMANCE_TITLE_CPU_CORE_COUNT      = "PERFORMANCE_TITLE_CPU_CORE_COUNT";
        public const string TXT_KEY_PERFORMANCE_TITLE_CPU_THREAD_COUNT    = "PERFORMANCE_TITLE_CPU_THREAD_COUNT";

        /// <summary>
        /// These two keys are what ToOverclockMemoryKeyString returns for IDs 9 and 10, and both
        /// are also requested by GetOverclockMemoryText. A caller can therefore turn an ID into a
        /// key and then into the matching text from that dictionary.
        /// </summary>
        public const string TXT_KEY_PERFORMANCE_TITLE_MEMORY_MULTIPLIER   = "PERFORMANCE_TITLE_MEMORY_MULTIPLIER";
        public const string TXT_KEY_PERFORMANCE_TITLE_MEMORY_XMP          = "PERFORMANCE_TITLE_MEMORY_XMP";

        public const string TXT_KEY_PERFORMANCE_TITLE_DDR                 = "PERFORMANCE_TITLE_DDR";
        public const string TXT_KEY_PERFORMANCE_TITLE_INFO                = "PERFORMANCE_TITLE_INFO";
        public const string TXT_KEY_PERFORMANCE_TITLE_SYSTEM_ALERT        = "PERFORMANCE_TITLE_SYSTEM_ALERT";

        public const string TXT_KEY_PERFORMANCE_TITLE_MB                      = "PERFORMANCE_TITLE_MB";
        public const string TXT_KEY_PERFORMANCE_TITLE_MB_MODEL                = "PERFORMANCE_TITLE_MB_MODEL";
        public const string TXT_KEY_PERFORMANCE_TITLE_MB_BIOS_VERSION         = "PERFORMANCE_TITLE_MB_BIOS_VERSION";

        public const string TXT_KEY_PERFORMANCE_TITLE_DDR_SLOT                = "PERFORMANCE_TITLE_DDR_SLOT";
        public const string TXT_KEY_PERFORMANCE_TITLE_DDR_SN                  = "PERFORMANCE_TITLE_DDR_SN";
        public const string TXT_KEY_PERFORMANCE_TITLE_DDR_TYPE                = "PERFORMANCE_TITLE_DDR_TYPE";
        public const string TXT_KEY_PERFORMANCE_TITLE_DDR_SIZE                = "PERFORMANCE_TITLE_DDR_SIZE";
        public const string TXT_KEY_PERFORMANCE_TITLE_DDR_MAX_BANDWIDTH       = "PERFORMANCE_TITLE_DDR_MAX_BANDWIDTH";
        public const string TXT_KEY_PERFORMANCE_TITLE_DDR_MANUFACTURE         = "PERFORMANCE_TITLE_DDR_MANUFACTURE";
        public const string TXT_KEY_PERFORMANCE_TITLE_DDR_MANUFACTURE_DATE    = "PERFORMANCE_TITLE_DDR_MANUFACTURE_DATE";

        // Message
        public const string TXT_KEY_PERFORMANCE_MESSAGE_WARNING3                                 = "PERFORMANCE_MESSAGE_WARNING3";
        /// <summary>
        /// WARNING and WARNING2 become the two lines of the warning Description, while WARNING3
        /// becomes its Summary. WARNING3 is also the only key in the brief warning request.
        /// </summary>
        public const string TXT_KEY_PERFORMANCE_MESSAGE_WARNING                                  = "PERFORMANCE_MESSAGE_WARNING";
        public const string TXT_KEY_PERFORMANCE_MESSAGE_WARNING2                                 = "PERFORMANCE_MESSAGE_WARNING2";
        public const string TXT_KEY_PERFORMANCE_MESSAGE_UNDERVOLT_PROTECTION                     = "PERFORMANCE_MESSAGE_UNDERVOLT_PROTECTION";
        public const string TXT_KEY_PERFORMANCE_MESSAGE_WARNING_AMD_X3DCPU_VDDCR_SOC             = "PERFORMANCE_MESSAGE_WARNING_AMD_X3DCPU_VDDCR_SOC";

        //MEMORY INTEGRITY
        public const string TXT_KEY_PERFORMANCE_MESSAGE_MEMORY_INTEGRITY                         = "PERFORMANCE_MESSAGE_MEMORY_INTEGRITY";
        /// <summary>
        /// The memory integrity messages are split by Windows version in GetMemoryIntegrityText.
        /// Keys without a suffix and with suffixes 1 and 2 form the Windows 10 set, and suffixes 10
        /// and 11 form the other set.
        /// </summary>
        public const string TXT_KEY_PERFORMANCE_MESSAGE_MEMORY_INTEGRITY1                        = "PERFORMANCE_MESSAGE_MEMORY_INTEGRITY1";
        public const string TXT_KEY_PERFORMANCE_MESSAGE_MEMORY_INTEGRITY2                        = "PERFORMANCE_MESSAGE_MEMORY_INTEGRITY2";
        public const string TXT_KEY_PERFORMANCE_MESSAGE_RESTART_SYSTEM_AFTER_DISABLE_MEMORY_INTEGRITY = "PERFORMANCE_MESSAGE_RESTART_SYSTEM_AFTER_DISABLE_MEMORY_INTEGRITY";
        public const string TXT_KEY_PERFORMANCE_MESSAGE_MEMORY_INTEGRITY10                       = "PERFORMANCE_MESSAGE_MEMORY_INTEGRITY10";
        public const string TXT_KEY_PERFORMANCE_MESSAGE_MEMORY_INTEGRITY11                       = "PERFORMANCE_MESSAGE_MEMORY_INTEGRITY11";

        /// <summary>
        /// Folder, prefix and ProjectName combine into a pack URI of the form
        /// "/{ProjectName};component/Languages/StringResources[.culture].xaml", so renaming the
        /// XAML files or folder means changing these constants.
        /// </summary>
        private const string TXT_FOLDER = "component/Languages";
        /// <summary>
        /// en-US is both the fallback culture and the culture whose comparison rules every
        /// string.Compare in this class uses. It is also the only culture whose file has no culture
        /// suffix.
        /// </summary>
        private const string TXT_DEFAULT_LOCAL_NAME = "en-US";
        private const string TXT_PREFIX_FILE_NAME = "StringResources";
        /// <summary>
        /// A new language needs its name here, an entry in SupportedCultures and, if it has
        /// aliases, a branch in InternalToLocalName. InternalToLocalName maps any name it does not
        /// recognise to en-US.
        /// </summary>
        private const string TXT_LOCAL_NAME_TRADITIONAL_CHINESE = "zh-TW";
        private const string TXT_LOCAL_NAME_SIMPLIFIED_CHINESE = "zh-CN";
        private const string TXT_LOCAL_NAME_GERMAN = "de-DE";
        private const string TXT_LOCAL_NAME_SPANISH = "es-ES";
        private const string TXT_LOCAL_NAME_FRENCH = "fr-FR";
        private const string TXT_LOCAL_NAME_JAPANESE = "ja-JP";
        private const string TXT_LOCAL_NAME_KOREAN = "ko-KR";
        private const string TXT_LOCAL_NAME_RUSSIAN = "ru-RU";
        /// <summary>
        /// Forms the assembly part of the pack URI built in ToFileName. The setter is private, so
        /// the value fixed in the constructor cannot be changed from outside.
        /// </summary>
        public string ProjectName { private set; get; }
        /// <summary>
        /// CheckSupport compares requested names exactly against this list. Callers can read the
        /// list but not replace it, though they could still add to or remove from it through the
        /// returned reference.
        /// </summary>
        public List<string> SupportedCultures { private set; get; }
        /// <summary>
        /// Fills SupportedCultures with nine names, en-US first. CheckSupport scans in list order,
        /// so the order only decides which entry matches first.
        /// </summary>
        public CulturesHelper()
        {
            ProjectName = "MB.TORDARA.EZTune";
            SupportedCultures = new List<string>();
            
            // DEFAULT
            SupportedCultures.Add(TXT_DEFAULT_LOCAL_NAME);
            SupportedCultures.Add(TXT_LOCAL_NAME_TRADITIONAL_CHINESE);
            SupportedCultures.Add(TXT_LOCAL_NAME_SIMPLIFIED_CHINESE);
            SupportedCultures.Add(TXT_LOCAL_NAME_GERMAN);
            SupportedCultures.Add(TXT_LOCAL_NAME_SPANISH);
            SupportedCultures.Add(TXT_LOCAL_NAME_FRENCH);
            SupportedCultures.Add(TXT_LOCAL_NAME_JAPANESE);
            SupportedCultures.Add(TXT_LOCAL_NAME_KOREAN);
            SupportedCultures.Add(TXT_LOCAL_NAME_RUSSIAN);
        }

        #region PRIVATE(String file name)
        /// <summary>
        /// Returns true only when the name equals one of SupportedCultures, compared
        /// case-sensitively under en-US rules. So "de-DE" passes, while "de-de" and "zh-CHT" fail
        /// and are left for InternalToLocalName to handle.
        /// </summary>
        private bool CheckSupport(string newLocaleName)
        {
            bool bIsSupport = false;
            // The culture for the comparisons below is fixed to en-US, so results do not depend on
            // the user's current culture.
            CultureInfo ci = new CultureInfo(TXT_DEFAULT_LOCAL_NAME);
            string refLocaleName = string.Empty;
            // A null, empty or whitespace-only name is rejected before the loop, and the method
            // returns false.
            if (string.IsNullOrEmpty(newLocaleName) || string.IsNullOrWhiteSpace(newLocaleName))
            {
                return bIsSupport;
            }
            // The loop stops at the first match. If the name matches no entry it runs through all
            // nine and returns the last comparison result, which is false.
            for (int i = 0; i < SupportedCultures.Count; i++)
            {
                refLocaleName = SupportedCultures[i];
                bIsSupport = (string.Compare(newLocaleName, refLocaleName, false, ci) == 0);
                if (bIsSupport)
                {
                    break;
                }
            }
            return bIsSupport;
        }

        /// <summary>
        /// Maps a name to a supported culture, with the older .NET neutral Chinese names as
        /// aliases: "zh-CHT" gives "zh-TW" and "zh-CHS" gives "zh-CN". Any other unmatched name,
        /// including null, gives en-US.
        /// </summary>
        private string InternalToLocalName(string newLocaleName)
        {
            string retLocaleName = string.Empty;
            CultureInfo ci = new CultureInfo(TXT_DEFAULT_LOCAL_NAME);
            // Comparisons are case-sensitive like those in CheckSupport, so "zh-cht" does not
            // match the alias and ends in the en-US branch.
            if (string.Compare(newLocaleName, TXT_LOCAL_NAME_TRADITIONAL_CHINESE, false, ci) == 0 ||
                string.Compare(newLocaleName, "zh-CHT", false, ci) == 0)
            {
                retLocaleName = TXT_LOCAL_NAME_TRADITIONAL_CHINESE;
            }
            else if (string.Compare(newLocaleName, TXT_LOCAL_NAME_SIMPLIFIED_CHINESE, false, ci) == 0 ||
                     string.Compare(newLocaleName, "zh-CHS", false, ci) == 0)
            {
                retLocaleName = TXT_LOCAL_NAME_SIMPLIFIED_CHINESE;
            }
            else if (string.Compare(newLocaleName, TXT_LOCAL_NAME_GERMAN, false, ci) == 0)
            {
                retLocaleName = TXT_LOCAL_NAME_GERMAN;
            }
            else if (string.Compare(newLocaleName, TXT_LOCAL_NAME_SPANISH, false, ci) == 0)
            {
                retLocaleName = TXT_LOCAL_NAME_SPANISH;
            }
            else if (string.Compare(newLocaleName, TXT_LOCAL_NAME_FRENCH, false, ci) == 0)
            {
                retLocaleName = TXT_LOCAL_NAME_FRENCH;
            }
            else if (string.Compare(newLocaleName, TXT_LOCAL_NAME_JAPANESE, false, ci) == 0)
            {
                retLocaleName = TXT_LOCAL_NAME_JAPANESE;
            }
            else if (string.Compare(newLocaleName, TXT_LOCAL_NAME_KOREAN, false, ci) == 0)
            {
                retLocaleName = TXT_LOCAL_NAME_KOREAN;
            }
            else if (string.Compare(newLocaleName, TXT_LOCAL_NAME_RUSSIAN, false, ci) == 0)
            {
                retLocaleName = TXT_LOCAL_NAME_RUSSIAN;
            }
            else
            {
                // This fallback means the method always returns a name that appears in
                // SupportedCultures.
                retLocaleName = TXT_DEFAULT_LOCAL_NAME;
            }
            return retLocaleName;
        }
        #endregion
        /// <summary>
        /// Resolves a locale name to a supported locale and the pack URI of its resource
        /// dictionary. An exact match in SupportedCultures is used as is. Otherwise the alias
        /// mapping is tried, and anything still unmatched, including null or blank input, becomes
        /// en-US. Example: "zh-CHT" gives "zh-TW" and
        /// "/MB.TORDARA.EZTune;component/Languages/StringResources.zh-TW.xaml".
        /// </summary>
        public void ToFileName
            (string  sourceLocaleName,
             out string destinationLocaleName,
             out string destinationFileName)
        {
            // Both out parameters start as empty strings so they are set on every path before the
            // branches fill them in.
            CultureInfo ci = new CultureInfo(TXT_DEFAULT_LOCAL_NAME);
            string newLocaleName = string.Empty;
            destinationLocaleName = string.Empty;
            destinationFileName = string.Empty;
            // An exact supported name is kept as it is, so the alias table is only consulted for
            // names outside the list.
            if (CheckSupport(sourceLocaleName))
            {
                newLocaleName = sourceLocaleName;
            }
            else
            {
                // A name that is not supported is passed through the alias table. The CheckSupport
                // call after it makes sure anything still outside SupportedCultures ends as en-US.
                newLocaleName = InternalToLocalName(sourceLocaleName);
                if (!CheckSupport(newLocaleName))
                {
                    // Reached when the mapped name is still not supported. The default then
                    // applies, as it does for null or blank input.
                    newLocaleName = TXT_DEFAULT_LOCAL_NAME;
                }
            }

            // Assign to out parameter.
            destinationLocaleName = newLocaleName;

            // The default language uses the file with no culture suffix:
            // "/MB.TORDARA.EZTune;component/Languages/StringResources.xaml". Every other language
            // appends its name before ".xaml", so the XAML files must be named to match.
            if (string.Compare(newLocaleName, TXT_DEFAULT_LOCAL_NAME, false, ci) == 0)
            {
                // For en-US this gives
                // "/MB.TORDARA.EZTune;component/Languages/StringResources.xaml", the dictionary
                // without a culture suffix.
                destinationFileName
                       = string.Format("/{0};{1}/{2}.xaml",
                                       ProjectName,
                                       TXT_FOLDER,
                                       TXT_PREFIX_FILE_NAME);
            }
            else
            {
                // For example, "ja-JP" gives
                // "/MB.TORDARA.EZTune;component/Languages/StringResources.ja-JP.xaml".
                destinationFileName
                       = string.Format("/{0};{1}/{2}.{3}.xaml",
                                       ProjectName,
                                       TXT_FOLDER,
                                       TXT_PREFIX_FILE_NAME,
                                       newLocaleName);
            }
        }

        /// <summary>
        /// Fills keyValuePairs with the Apply, Default and Reset labels. Like every Get*Text
        /// method, it leaves a null dictionary untouched, clears old entries and leaves out any key
        /// whose text was not found or is blank.
        /// </summary>
        public static void GetCommandButtonText
            (FrameworkElement                targetFrameworkElement,
             ref Dictionary<string, string> keyValuePairs)
        {
            List<string> refKeyTable = null;
            // The dictionary is passed in by the caller, and a null one makes the method return
            // without doing anything.
            if (keyValuePairs == null)
            {
                return;
            }
            // Old entries are removed so that keys from an earlier call cannot stay next to the
            // new ones.
            if (keyValuePairs.Count > 0)
            {
                keyValuePairs.Clear();
            }
            refKeyTable = new List<string>();
            {
                refKeyTable.Add(TXT_KEY_COMMON_APPLY);
                refKeyTable.Add(TXT_KEY_COMMON_DEFAULT);
                refKeyTable.Add(TXT_KEY_COMMON_RESET);
            }
            // The key list must not repeat a key, because RetrieveText adds each found key with
            // Dictionary.Add, which throws on a duplicate.
            RetrieveText(targetFrameworkElement,
                         refKeyTable, 
                         ref keyValuePairs);
        }

        /// <summary>
        /// Collects the text for the performance info panel: status, CPU clock and voltage, the
        /// memory category and CPU details from codename to thread count.
        /// </summary>
        public static void GetPerformanceInfoText
            (FrameworkElement targetFrameworkElement,
             ref Dictionary<string, string> keyValuePairs)
        {
            List<string> refKeyTable = null;
            if (keyValuePairs == null)
            {
                return;
            }
            if (keyValuePairs.Count > 0)
            {
                keyValuePairs.Clear();
            }
            refKeyTable = new List<string>();
            {
                refKeyTable.Add(TXT_KEY_PERFORMANCE_TITLE_STATUS);
                refKeyTable.Add(TXT_KEY_PERFORMANCE_TITLE_CPU);
                refKeyTable.Add(TXT_KEY_PERFORMANCE_TITLE_CPU_CLOCK);
                refKeyTable.Add(TXT_KEY_PERFORMANCE_TITLE_CPU_VOLTAGE);

                refKeyTable.Add(TXT_KEY_PERFORMANCE_CATEGORY_MEMORY);
                
                refKeyTable.Add(TXT_KEY_PERFORMANCE_TITLE_CPU_CODENAME);
                refKeyTable.Add(TXT_KEY_PERFORMANCE_TITLE_CPU_SOCKET);
                refKeyTable.Add(TXT_KEY_PERFORMANCE_TITLE_CPU_TECHNOLOGY);
                refKeyTable.Add(TXT_KEY_PERFORMANCE_TITLE_CPU_SPECIFICATION);
                refKeyTable.Add(TXT_KEY_PERFORMANCE_TITLE_CPU_CORE_COUNT);
                refKeyTable.Add(TXT_KEY_PERFORMANCE_TITLE_CPU_THREAD_COUNT);
            }
            RetrieveText(targetFrameworkElement, 
                         refKeyTable, 
                         ref keyValuePairs);
        }

        /// <summary>
        /// Collects the motherboard header, model and BIOS version labels into keyValuePairs.
        /// </summary>
        public static void GetPerformanceMotherboardInfoText
            (FrameworkElement                targetFrameworkElement,
             ref Dictionary<string, string> keyValuePairs)
        {
            List<string> refKeyTable = null;
            if (keyValuePairs == null)
            {
                return;
            }
            if (keyValuePairs.Count > 0)
            {
                keyValuePairs.Clear();
            }
            refKeyTable = new List<string>();
            {
                refKeyTable.Add(TXT_KEY_PERFORMANCE_TITLE_MB);
                refKeyTable.Add(TXT_KEY_PERFORMANCE_TITLE_MB_MODEL);
                refKeyTable.Add(TXT_KEY_PERFORMANCE_TITLE_MB_BIOS_VERSION);
            }
            RetrieveText(targetFrameworkElement, 
                         refKeyTable, 
                         ref keyValuePairs);
        }

        /// <summary>
        /// Collects the memory SPD category title and the per-module DDR labels, from slot through
        /// manufacture date.
        /// </summary>
        public static void GetPerformanceDdrInfoText
            (FrameworkElement                targetFrameworkElement,
             ref Dictionary<string, string> keyValuePairs)
        {
            List<string> refKeyTable = null;
            if (keyValuePairs == null)
            {
                return;
            }
            if (keyValuePairs.Count > 0)
            {
                keyValuePairs.Clear();
            }
            refKeyTable = new List<string>();
            {
                refKeyTable.Add(TXT_KEY_PERFORMANCE_CATEGORY_MEMORY_SPD);
                refKeyTable.Add(TXT_KEY_PERFORMANCE_TITLE_DDR_SLOT);
                refKeyTable.Add(TXT_KEY_PERFORMANCE_TITLE_DDR_SN);
                refKeyTable.Add(TXT_KEY_PERFORMANCE_TITLE_DDR_TYPE);
                refKeyTable.Add(TXT_KEY_PERFORMANCE_TITLE_DDR_SIZE);
                refKeyTable.Add(TXT_KEY_PERFORMANCE_TITLE_DDR_MAX_BANDWIDTH);
                refKeyTable.Add(TXT_KEY_PERFORMANCE_TITLE_DDR_MANUFACTURE);
                refKeyTable.Add(TXT_KEY_PERFORMANCE_TITLE_DDR_MANUFACTURE_DATE);
            }
            RetrieveText(targetFrameworkElement, 
                         refKeyTable, 
                         ref keyValuePairs);
        }

        /// <summary>
        /// Collects the frequency category title and the BCLK, ratio and atom ratio labels used on
        /// the overclock frequency page.
        /// </summary>
        public static void GetOverclockFrequencyText
            (FrameworkElement                targetFrameworkElement,
             ref Dictionary<string, string> keyValuePairs)
        {
            List<string> refKeyTable = null;
            if (keyValuePairs == null)
            {
                return;
            }
            if (keyValuePairs.Count > 0)
            {
                keyValuePairs.Clear();
            }
            refKeyTable = new List<string>();
            {
                refKeyTable.Add(TXT_KEY_PERFORMANCE_CATEGORY_FREQUENCY);
                refKeyTable.Add(TXT_KEY_PERFORMANCE_TITLE_CPU_BCLK);
                refKeyTable.Add(TXT_KEY_PERFORMANCE_TITLE_CPU_RATIO);
                refKeyTable.Add(TXT_KEY_PERFORMANCE_TITLE_CPU_ATOM_RATIO);
            }
            RetrieveText(targetFrameworkElement, 
                         refKeyTable, 
                         ref keyValuePairs);
        }

        /// <summary>
        /// Collects the memory category title and the multiplier and XMP labels.
        /// ToOverclockMemoryKeyString returns the keys of those two labels.
        /// </summary>
        public static void GetOverclockMemoryText
            (FrameworkElement                targetFrameworkElement,
             ref Dictionary<string, string> keyValuePairs)
        {
            List<string> refKeyTable = null;
            if (keyValuePairs == null)
            {
                return;
            }
            if (keyValuePairs.Count > 0)
            {
                keyValuePairs.Clear();
            }
            refKeyTable = new List<string>();
            {
                refKeyTable.Add(TXT_KEY_PERFORMANCE_CATEGORY_MEMORY);
                refKeyTable.Add(TXT_KEY_PERFORMANCE_TITLE_MEMORY_MULTIPLIER);
                refKeyTable.Add(TXT_KEY_PERFORMANCE_TITLE_MEMORY_XMP);
            }
            RetrieveText(targetFrameworkElement, 
                         refKeyTable, 
                         ref keyValuePairs);
        }

        /// <summary>
        /// Maps an ID to a resource key: 9 gives the memory multiplier key and 10 gives the XMP
        /// key. Every other ID, negative or not, gives an empty string.
        /// </summary>
        public static string ToOverclockMemoryKeyString
            (int targetApplicationID)
        {
            string retNewKeyString = string.Empty;
            // A negative ID returns the empty string early, which is the same result as an ID the
            // switch does not handle.
            if (targetApplicationID < 0)
            {
                return retNewKeyString;
            }
            switch (targetApplicationID)
            {
                case 9:  //Memory Multiplier
                    retNewKeyString = TXT_KEY_PERFORMANCE_TITLE_MEMORY_MULTIPLIER;
                    break;

                case 10: //XMP mode
                    retNewKeyString = TXT_KEY_PERFORMANCE_TITLE_MEMORY_XMP;
                    break;
            }
            return retNewKeyString;
        }

        /// <summary>
        /// Each of the following category methods requests a single key, so on success the
        /// dictionary holds one entry, and it holds none if that text is missing or blank.
        /// </summary>
        public static void GetOverclockPowerVoltageCategoryText
            (FrameworkElement                targetFrameworkElement,
             ref Dictionary<string, string> keyValuePairs)
        {
            List<string> refKeyTable = null;
            if (keyValuePairs == null)
            {
                return;
            }
            if (keyValuePairs.Count > 0)
            {
                keyValuePairs.Clear();
            }
            refKeyTable = new List<string>();
            {
                refKeyTable.Add(TXT_KEY_PERFORMANCE_CATEGORY_POWER_AND_VOLTAGE);
            }
            RetrieveText(targetFrameworkElement, 
                         refKeyTable, 
                         ref keyValuePairs);
        }

        /// <summary>
        /// Requests only the power category title, which is kept apart from the combined power and
        /// voltage title.
        /// </summary>
        public static void GetOverclockPowerCategoryText
            (FrameworkElement                targetFrameworkElement,
             ref Dictionary<string, string> keyValuePairs)
        {
            List<string> refKeyTable = null;
            if (keyValuePairs == null)
            {
                return;
            }
            if (keyValuePairs.Count > 0)
            {
                keyValuePairs.Clear();
            }
            refKeyTable = new List<string>();
            {
                refKeyTable.Add(TXT_KEY_PERFORMANCE_CATEGORY_POWER);
            }
            RetrieveText(targetFrameworkElement, 
                         refKeyTable, 
                         ref keyValuePairs);
        }

        /// <summary>
        /// Requests only the voltage category title.
        /// </summary>
        public static void GetOverclockVoltageCategoryText
            (FrameworkElement                targetFrameworkElement,
             ref Dictionary<string, string> keyValuePairs)
        {
            List<string> refKeyTable = null;
            if (keyValuePairs == null)
            {
                return;
            }
            if (keyValuePairs.Count > 0)
            {
                keyValuePairs.Clear();
            }
            refKeyTable = new List<string>();
            {
                refKeyTable.Add(TXT_KEY_PERFORMANCE_CATEGORY_VOLTAGE);
            }
            RetrieveText(targetFrameworkElement, 
                         refKeyTable, 
                         ref keyValuePairs);
        }

        /// <summary>
        /// Requests the fan category title, whose resource key is FAN_TITLE_FAN.
        /// </summary>
        public static void GetOverclockFanCategoryText
            (FrameworkElement                targetFrameworkElement,
             ref Dictionary<string, string> keyValuePairs)
        {
            List<string> refKeyTable = null;
            if (keyValuePairs == null)
            {
                return;
            }
            if (keyValuePairs.Count > 0)
            {
                keyValuePairs.Clear();
            }
            refKeyTable = new List<string>();
            {
                refKeyTable.Add(TXT_KEY_PERFORMANCE_CATEGORY_FAN);
            }
            RetrieveText(targetFrameworkElement, 
                         refKeyTable, 
                         ref keyValuePairs);
        }

        /// <summary>
        /// Requests the temperature category title, whose resource key is FAN_TITLE_TEMPERATURE.
        /// </summary>
        public static void GetOverclockTemperatureCategoryText
            (FrameworkElement                targetFrameworkElement,
             ref Dictionary<string, string> keyValuePairs)
        {
            List<string> refKeyTable = null;
            if (keyValuePairs == null)
            {
                return;
            }
            if (keyValuePairs.Count > 0)
            {
                keyValuePairs.Clear();
            }
            refKeyTable = new List<string>();
            {
                refKeyTable.Add(TXT_KEY_PERFORMANCE_CATEGORY_TEMPERATURE);
            }
            RetrieveText(targetFrameworkElement, 
                         refKeyTable, 
                         ref keyValuePairs);
        }

        /// <summary>
        /// Requests only the memory category title, a key that GetPerformanceInfoText and
        /// GetOverclockMemoryText request as well.
        /// </summary>
        public static void GetOverclockMemoryCategoryText
            (FrameworkElement                targetFrameworkElement,
             ref Dictionary<string, string> keyValuePairs)
        {
            List<string> refKeyTable = null;
            if (keyValuePairs == null)
            {
                return;
            }
            if (keyValuePairs.Count > 0)
            {
                keyValuePairs.Clear();
            }
            refKeyTable = new List<string>();
            {
                refKeyTable.Add(TXT_KEY_PERFORMANCE_CATEGORY_MEMORY);
            }
            RetrieveText(targetFrameworkElement, 
                         refKeyTable, 
                         ref keyValuePairs);
        }

        /// <summary>
        /// Requests only the memory timing category title.
        /// </summary>
        public static void GetOverclockMemoryTimingCategoryText
            (FrameworkElement                targetFrameworkElement,
             ref Dictionary<string, string> keyValuePairs)
        {
            List<string> refKeyTable = null;
            if (keyValuePairs == null)
            {
                return;
            }
            if (keyValuePairs.Count > 0)
            {
                keyValuePairs.Clear();
            }
            refKeyTable = new List<string>();
            {
                refKeyTable.Add(TXT_KEY_PERFORMANCE_CATEGORY_MEMORY_TIMING);
            }
            RetrieveText(targetFrameworkElement, 
                         refKeyTable, 
                         ref keyValuePairs);
        }

        /// <summary>
        /// Combines the two steps: it reads the warning keys from the element into a new dictionary
        /// and then builds the combo string from it. The out value stays null when none of the six
        /// keys gives text.
        /// </summary>
        public static void GetOverclockWarningText
            (FrameworkElement                  targetFrameworkElement,
             out OverclockWarningComboString pWarningComboString)
        {
            Dictionary<string, string> refKeyValuePairs = null;
            pWarningComboString = null;
            refKeyValuePairs = new Dictionary<string, string>();
            // targetFrameworkElement -> refKeyValuePairs
            GetOverclockWarningText(targetFrameworkElement,
                                     ref refKeyValuePairs);
            // An empty dictionary means no warning text was found. Returning here keeps
            // pWarningComboString null rather than creating an empty object.
            if (refKeyValuePairs.Count == 0)
            {
               return;
            }
            GetOverclockWarningText(refKeyValuePairs,
                                   out pWarningComboString);
        }

        /// <summary>
        /// Requests the six keys that the dictionary overload below reads: header,
        /// do-not-show-again, OK, summary and the two description lines.
        /// </summary>
        public static void GetOverclockWarningText
            (FrameworkElement                targetFrameworkElement,
             ref Dictionary<string, string> keyValuePairs)
        {
            List<string> refKeyTable = null;
            if (keyValuePairs == null)
            {
                return;
            }
            if (keyValuePairs.Count > 0)
            {
                keyValuePairs.Clear();
            }
            refKeyTable = new List<string>();
            {
                refKeyTable.Add(TXT_KEY_PERFORMANCE_TITLE_WARNING);
                refKeyTable.Add(TXT_KEY_COMMON_DO_NOT_SHOW_AGAIN);
                refKeyTable.Add(TXT_KEY_COMMON_OK);
                refKeyTable.Add(TXT_KEY_PERFORMANCE_MESSAGE_WARNING3);
                refKeyTable.Add(TXT_KEY_PERFORMANCE_MESSAGE_WARNING);
                refKeyTable.Add(TXT_KEY_PERFORMANCE_MESSAGE_WARNING2);
            }
            RetrieveText(targetFrameworkElement, refKeyTable, ref keyValuePairs);
        }

        /// <summary>
        /// Builds an OverclockWarningComboString from an already filled dictionary. Header,
        /// Summary, DoNotShowAgainContent and CloseContent each come from one key, and Description
        /// joins two keys. A null or empty dictionary leaves the out value null.
        /// </summary>
        public static void GetOverclockWarningText
            (Dictionary<string, string>    keyValuePairs,
             out OverclockWarningComboString pWarningComboString)
        {
            string keyString = null;
            string newValue = null;
            OverclockWarningComboString refHelperString = null;
            string newDescriptionString = string.Empty;
            string newDescriptionString1 = string.Empty;
            pWarningComboString = null;
            if (keyValuePairs == null || keyValuePairs.Count == 0)
            {
                return;
            }
            // The helper first collects whatever values the dictionary holds. A missing key leaves
            // the matching helper property as the type itself sets it.
            refHelperString = new OverclockWarningComboString();
            {
                keyString = TXT_KEY_PERFORMANCE_TITLE_WARNING;
                if (keyValuePairs.TryGetValue(keyString, out newValue) == true)
                {
                    refHelperString.Header = newValue;
                }

                keyString = TXT_KEY_PERFORMANCE_MESSAGE_WARNING3;
                if (keyValuePairs.TryGetValue(keyString, out newValue) == true)
                {
                    refHelperString.Summary = newValue;
                }

                keyString = TXT_KEY_PERFORMANCE_MESSAGE_WARNING;
                if (keyValuePairs.TryGetValue(keyString, out newValue) == true)
                {
                    newDescriptionString = newValue;
                }

                keyString = TXT_KEY_PERFORMANCE_MESSAGE_WARNING2;
                if (keyValuePairs.TryGetValue(keyString, out newValue) == true)
                {
                    newDescriptionString1 = newValue;
                }

                // Description is set only when both parts are non-blank. With "A" and "B" it
                // becomes "A", Environment.NewLine, "B", which is "A\r\nB" on Windows; if either
                // part is missing, Description is not set.
                if (!string.IsNullOrEmpty(newDescriptionString) && !string.IsNullOrWhiteSpace(newDescriptionString) &&
                    !string.IsNullOrEmpty(newDescriptionString1) && !string.IsNullOrWhiteSpace(newDescriptionString1))
                {
                    refHelperString.Description
                           = string.Format("{0}{1}{2}",
                                            newDescriptionString,
                                            System.Environment.NewLine,
                                            newDescriptionString1);
                }

                keyString = TXT_KEY_COMMON_DO_NOT_SHOW_AGAIN;
                if (keyValuePairs.TryGetValue(keyString, out newValue) == true)
                {
                    refHelperString.DoNotShowAgainContent = newValue;
                }

                keyString = TXT_KEY_COMMON_OK;
                if (keyValuePairs.TryGetValue(keyString, out newValue) == true)
                {
                    refHelperString.CloseContent = newValue;
                }
            }
            // refHelperString -> pWarningComboString
            pWarningComboString = new OverclockWarningComboString();
            {
                if (!string.IsNullOrEmpty(refHelperString.Header) && !string.IsNullOrWhiteSpace(refHelperString.Header))
                {
                    pWarningComboString.Header = refHelperString.Header;
                }

                if (!string.IsNullOrEmpty(refHelperString.Summary) && !string.IsNullOrWhiteSpace(refHelperString.Summary))
                {
                    pWarningComboString.Summary = refHelperString.Summary;
                }

                if (!string.IsNullOrEmpty(refHelperString.Description) && !string.IsNullOrWhiteSpace(refHelperString.Description))
                {
                    pWarningComboString.Description = refHelperString.Description;
                }

                if (!string.IsNullOrEmpty(refHelperString.DoNotShowAgainContent) && !string.IsNullOrWhiteSpace(refHelperString.DoNotShowAgainContent))
                {
                    pWarningComboString.DoNotShowAgainContent = refHelperString.DoNotShowAgainContent;
                }

                if (!string.IsNullOrEmpty(refHelperString.CloseContent) && !string.IsNullOrWhiteSpace(refHelperString.CloseContent))
                {
                    pWarningComboString.CloseContent = refHelperString.CloseContent;
                }
            }
        }


        /// <summary>
        /// Requests only WARNING3, the same text used as the Summary of the full warning.
        /// </summary>
        public static void GetOverclockBriefWarningText
            (FrameworkElement                targetFrameworkElement,
             ref Dictionary<string, string> keyValuePairs)
        {
            List<string> refKeyTable = null;
            if (keyValuePairs == null)
            {
                return;
            }
            if (keyValuePairs.Count > 0)
            {
                keyValuePairs.Clear();
            }
            refKeyTable = new List<string>();
            {
                refKeyTable.Add(TXT_KEY_PERFORMANCE_MESSAGE_WARNING3);
                
            }
            RetrieveText(targetFrameworkElement, 
                         refKeyTable, 
                         ref keyValuePairs);
        }

        /// <summary>
        /// Requests only the undervolt protection message.
        /// </summary>
        public static void GetOverclockUvpBriefWarningText
            (FrameworkElement                targetFrameworkElement,
             ref Dictionary<string, string> keyValuePairs)
        {
            List<string> refKeyTable = null;
            if (keyValuePairs == null)
            {
                return;
            }
            if (keyValuePairs.Count > 0)
            {
                keyValuePairs.Clear();
            }
            refKeyTable = new List<string>();
            {
                refKeyTable.Add(TXT_KEY_PERFORMANCE_MESSAGE_UNDERVOLT_PROTECTION);
                
            }
            RetrieveText(targetFrameworkElement, 
                         refKeyTable, 
                         ref keyValuePairs);
        }

        /// <summary>
        /// Requests the brief warning, the undervolt protection message and the message for the X3D
        /// CPU VDDCR SOC case together, so a caller can pick among them in one dictionary.
        /// </summary>
        public static void GetOverclockBriefWarningTextEx
            (FrameworkElement                targetFrameworkElement,
             ref Dictionary<string, string> keyValuePairs)
        {
            List<string> refKeyTable = null;
            if (keyValuePairs == null)
            {
                return;
            }
            if (keyValuePairs.Count > 0)
            {
                keyValuePairs.Clear();
            }
            refKeyTable = new List<string>();
            {
                refKeyTable.Add(TXT_KEY_PERFORMANCE_MESSAGE_WARNING3);
                refKeyTable.Add(TXT_KEY_PERFORMANCE_MESSAGE_UNDERVOLT_PROTECTION);
                refKeyTable.Add(TXT_KEY_PERFORMANCE_MESSAGE_WARNING_AMD_X3DCPU_VDDCR_SOC);
            }
            RetrieveText(targetFrameworkElement, 
                         refKeyTable, 
                         ref keyValuePairs);
        }

        /// <summary>
        /// Collects the memory integrity prompt: the warning title, a message set chosen by Windows
        /// version, and Yes and No. Which message keys are requested depends only on
        /// nWindowVersion.
        /// </summary>
        public static void GetMemoryIntegrityText
            (FrameworkElement                targetFrameworkElement,
             ref Dictionary<string, string> keyValuePairs)
        {
            List<string> refKeyTable = null;
            // The version is set in this method itself, to WIN_VER_11, which selects the second
            // case of the switch below.
            int nWindowVersion = (int)MB.TORDARA.Common.Utility.WindowsVersion.WIN_VER_11;
            if (keyValuePairs == null)
            {
                return;
            }
            if (keyValuePairs.Count > 0)
            {
                keyValuePairs.Clear();
            }
            refKeyTable = new List<string>();
            {
                refKeyTable.Add(TXT_KEY_PERFORMANCE_TITLE_WARNING);

                switch (nWindowVersion)
                {
                    // The WIN_VER_10 set has four keys: three memory integrity messages and the
                    // restart notice.
                    case (int)MB.TORDARA.Common.Utility.WindowsVersion.WIN_VER_10:
                        //System and DISABLED-DISABLED
                        refKeyTable.Add(TXT_KEY_PERFORMANCE_MESSAGE_MEMORY_INTEGRITY);
                        refKeyTable.Add(TXT_KEY_PERFORMANCE_MESSAGE_MEMORY_INTEGRITY1);
                        refKeyTable.Add(TXT_KEY_PERFORMANCE_MESSAGE_MEMORY_INTEGRITY2);
                        refKeyTable.Add(TXT_KEY_PERFORMANCE_MESSAGE_RESTART_SYSTEM_AFTER_DISABLE_MEMORY_INTEGRITY);

                        break;

                    // WIN_VER_11 and any value not matched above share this case and request the
                    // two keys numbered 10 and 11.
                    case (int)MB.TORDARA.Common.Utility.WindowsVersion.WIN_VER_11:
                    default:
                        //Field-Core Security and DISABLED-NOT CONFIGURED
                        refKeyTable.Add(TXT_KEY_PERFORMANCE_MESSAGE_MEMORY_INTEGRITY10);
                        refKeyTable.Add(TXT_KEY_PERFORMANCE_MESSAGE_MEMORY_INTEGRITY11);

                        break;
                }

                // The Yes and No labels are added after the version-specific keys, whichever case
                // ran.
                refKeyTable.Add(TXT_KEY_COMMON_YES);
                refKeyTable.Add(TXT_KEY_COMMON_NO);
            }
            RetrieveText(targetFrameworkElement, 
                         refKeyTable, 
                         ref keyValuePairs);
        }

        /// <summary>
        /// Collects only the Yes and No labels, for callers that need nothing else.
        /// </summary>
        public static void GetYesNoText
            (FrameworkElement                targetFrameworkElement,
             ref Dictionary<string, string> keyValuePairs)
        {
            List<string> refKeyTable = null;
            if (keyValuePairs == null)
            {
                return;
            }
            if (keyValuePairs.Count > 0)
            {
                keyValuePairs.Clear();
            }
            refKeyTable = new List<string>();
            {
                refKeyTable.Add(TXT_KEY_COMMON_YES);
                refKeyTable.Add(TXT_KEY_COMMON_NO);
            }
            RetrieveText(targetFrameworkElement, 
                         refKeyTable, 
                         ref keyValuePairs);
        }

        /// <summary>
        /// Builds a default profile name from a zero-based index, for example 0 gives "Profile 1"
        /// and 4 gives "Profile 5". A negative index is treated like 0 and also gives "Profile 1".
        /// The text is fixed English and is not looked up in the resources.
        /// </summary>
        public static void GetProfileDefaultDescription
            (int    newKeyIndex,
             out string defaultDescription)
        {
            int internalKey = 0;
            if (newKeyIndex >= 0)
            {
                internalKey = newKeyIndex + 1;
            }
            else
            {
                internalKey = 1;
            }

            defaultDescription = string.Format("Profile {0}", internalKey);
        }
        #region PRIVATE(Retrieve multiple key string)


        /// <summary>
        /// Shared lookup used by every Get*Text method. For each key in keyTable it reads the
        /// resource through the element and adds it only when the text is non-blank. Keys that are
        /// missing or blank are left out, so callers must use TryGetValue.
        /// </summary>
        private static void RetrieveText
            (FrameworkElement                targetFrameworkElement,
             List<string>                   keyTable,
             ref Dictionary<string, string> keyValuePairs)
        {
            string newValueString = string.Empty;
            if (keyValuePairs == null)
            {
                return;
            }

            // The dictionary is cleared again here, so the method gives the same result when
            // called without a caller's own clear.
            if (keyValuePairs.Count > 0)
            {
                keyValuePairs.Clear();
            }

            foreach (string keyString in keyTable)
            {
                // TryFindResource searches the element's resources, then its ancestors, then the
                // application resources, and returns null when the key is not found. A null result
                // is caught by the check below.
                newValueString = (string)targetFrameworkElement.TryFindResource(keyString);
                if (!string.IsNullOrEmpty(newValueString) && !string.IsNullOrWhiteSpace(newValueString))
                {
                    // Dictionary.Add throws if the key is already present, so keyTable must list
                    // each key once.
                    keyValuePairs.Add(keyString, newValueString);
                }
            }
        }
        #endregion
    }
}
