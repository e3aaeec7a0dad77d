/*
 * Holds the five texts of an overclock warning dialog, each starting as an empty string rather
 * than null. Equals compares all five with String.Compare and stops at the first difference; a
 * null other throws. Clone copies the five references into a new instance, which is a full copy
 * because strings are immutable.
 */
using System;

namespace MB.TORDARA.EZTune.Languages
{
    class OverclockWarningComboString : IEquatable<OverclockWarningComboString>, ICloneable
    {
        public OverclockWarningComboString()
        {
            Header = String.Empty;
            Summary = String.Empty;
            Description = String.Empty;
            DoNotShowAgainContent = String.Empty;
            CloseContent = String.Empty;
        }

        public string Header { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        public string DoNotShowAgainContent { get; set; }
        public string CloseContent { get; set; }

        /// <summary>
        /// Unlike DisplayTextSet, this String.Compare overload uses the current culture and is
        /// case-sensitive, so texts that differ only by case are unequal.
        /// </summary>
        public bool Equals(OverclockWarningComboString other)
        {
            bool b = false;

            if (String.Compare(Header, other.Header) != 0)
            {
                return b;
            }

            if (String.Compare(Summary, other.Summary) != 0)
            {
                return b;
            }

            if (String.Compare(Description, other.Description) != 0)
            {
                return b;
            }

            if (String.Compare(DoNotShowAgainContent, other.DoNotShowAgainContent) != 0)
            {
                return b;
            }

            if (String.Compare(CloseContent, other.CloseContent) != 0)
            {
                return b;
            }

            b = true;

            return b;
        }

        public object Clone()
        {
            OverclockWarningComboString dest = new OverclockWarningComboString()
            {
                Header = Header,
                Summary = Summary,
                Description = Description,
                DoNotShowAgainContent = DoNotShowAgainContent,
                CloseContent = CloseContent
            };

            return dest;
        }
    }
}
