using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace CoreFrame
{
    /// <summary>
    /// Decides whether a catalog item is newer than what is installed. Every rule returns false
    /// when the catalog marks the item forcedskip or not isrun, and when nothing is installed.
    /// </summary>
    public static class Compare
    {
        /// <summary>Driver or app: the installed version is older than the catalog's.</summary>
        public static bool Common(string installed, string catalog, bool forcedskip, bool isrun)
        {
            return !forcedskip && isrun && Older(installed, catalog);
        }

        /// <summary>
        /// Audio: as Common, and the matched device must be the one the catalog names.
        /// </summary>
        public static bool Common1(string drv, string ver, string name, string devName, bool forcedskip, bool isrun)
        {
            bool sameDevice = string.IsNullOrEmpty(name) || (devName ?? "").IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0;
            return sameDevice && Common(drv, ver, forcedskip, isrun);
        }

        /// <summary>
        /// BIOS and EC in one package: the BIOS must be of the catalog's line (same letters
        /// before its number); then an older BIOS version, BIOS date or EC version needs it.
        /// </summary>
        public static bool Fw(string biosName, string catalogBios, string biosDate, string catalogDate, string ec, string catalogEc, bool forcedskip, bool isrun)
        {
            if (forcedskip || !isrun || !SameLine(biosName, catalogBios))
                return false;
            return Older(biosName, catalogBios) || DateOlder(biosDate, catalogDate) || Older(ec, catalogEc);
        }

        /// <summary>
        /// Dated items (recovery image, PD firmware): the installed date code is older than the
        /// catalog's. A missing image counts as older, so it gets downloaded.
        /// </summary>
        public static bool DateCode(string installed, string catalog, bool forcedskip, bool isrun)
        {
            if (forcedskip || !isrun || Day(catalog) == 0)
                return false;
            return string.IsNullOrEmpty(installed) || DateOlder(installed, catalog);
        }

        /// <summary>
        /// "bios" or "ec" alone. A BIOS of another line (other letters before the number) is
        /// never offered.
        /// </summary>
        public static bool BiosEc(string item, string catalog, string installed, bool forcedskip, bool isrun)
        {
            if (item == "bios" && !SameLine(installed, catalog))
                return false;
            return Common(installed, catalog, forcedskip, isrun);
        }

        /// <summary>SSD firmware revision older than the catalog's.</summary>
        public static bool Ssd(string installed, string catalog, bool forcedskip, bool isrun)
        {
            return Common(installed, catalog, forcedskip, isrun);
        }

        /// <summary>
        /// Compares part by part: runs of digits as numbers, runs of letters as text, separators
        /// ignored, a missing part as 0. So "1.2.10" is above "1.2.9", "F12" above "F9" and "1.0"
        /// equals "1.0.0".
        /// </summary>
        private static bool Older(string installed, string catalog)
        {
            if (string.IsNullOrEmpty(installed) || string.IsNullOrEmpty(catalog))
                return false;
            string[] a = Parts(installed), b = Parts(catalog);
            for (int i = 0; i < Math.Max(a.Length, b.Length); i++)
            {
                string x = i < a.Length ? a[i] : "0", y = i < b.Length ? b[i] : "0";
                int c = char.IsDigit(x[0]) && char.IsDigit(y[0])
                    ? CompareNumber(x.TrimStart('0'), y.TrimStart('0'))
                    : string.Compare(x, y, StringComparison.OrdinalIgnoreCase);
                if (c != 0)
                    return c < 0;
            }
            return false;
        }

        private static string[] Parts(string version)
        {
            return Regex.Matches(version, @"\d+|[^\W\d_]+").Cast<Match>().Select(m => m.Value).ToArray();
        }

        private static int CompareNumber(string x, string y)
        {
            return x.Length != y.Length ? x.Length.CompareTo(y.Length) : string.CompareOrdinal(x, y);
        }

        private static bool SameLine(string installed, string catalog)
        {
            string Line(string s) => new string((s ?? "").TakeWhile(ch => !char.IsDigit(ch)).ToArray());
            return string.Equals(Line(installed), Line(catalog), StringComparison.OrdinalIgnoreCase);
        }

        private static bool DateOlder(string installed, string catalog)
        {
            long a = Day(installed), b = Day(catalog);
            return a != 0 && b != 0 && a < b;
        }

        /// <summary>A date code as yyyyMMdd: "2023/05/15", "05/15/2023" (BIOS style) and "20230515" all give 20230515; 0 when unreadable.</summary>
        private static long Day(string code)
        {
            if (string.IsNullOrEmpty(code))
                return 0;
            string[] formats = { "yyyyMMdd", "yyyy/MM/dd", "yyyy-MM-dd", "yyyy.MM.dd", "MM/dd/yyyy", "M/d/yyyy" };
            if (DateTime.TryParseExact(code.Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime day))
                return long.Parse(day.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
            string digits = new string(code.Where(char.IsDigit).ToArray());
            return digits.Length == 0 || digits.Length > 18 ? 0 : long.Parse(digits);
        }
    }
}
