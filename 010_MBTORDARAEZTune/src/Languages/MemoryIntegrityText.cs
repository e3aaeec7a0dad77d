/*
 * Extends DisplayTextSet with a link text and a reboot prompt for the memory integrity message.
 * Equals repeats the base checks, a case-insensitive Title and Message and a button count only,
 * and applies the same string comparison to LinkUrl and RebootText. Clone overrides the base so
 * the copy keeps all four strings plus the button pairs.
 */
using System;
using System.Windows;
using System.Collections.Generic;

namespace MB.TORDARA.EZTune.Languages
{
    public class MemoryIntegrityText : DisplayTextSet, IEquatable<MemoryIntegrityText>
    {
        public MemoryIntegrityText()
        {
            LinkUrl = null;
            RebootText = null;
        }

        public string LinkUrl { get; set; }
        public string RebootText { get; set; }

        /// <summary>
        /// This is an overload next to the base Equals, not an override; the version that runs
        /// depends on the static type of the argument. A null other throws.
        /// </summary>
        public bool Equals(MemoryIntegrityText other)
        {
            bool b = false;
            StringComparison cc = StringComparison.InvariantCultureIgnoreCase;

            if (String.Compare(Title, other.Title, cc) != 0)
            {
                return b;
            }

            if (String.Compare(Message, other.Message, cc) != 0)
            {
                return b;
            }

            if (ButtonTable.Count != other.ButtonTable.Count)
            {
                return b;
            }

            if (String.Compare(LinkUrl, other.LinkUrl, cc) != 0)
            {
                return b;
            }

            if (String.Compare(RebootText, other.RebootText, cc) != 0)
            {
                return b;
            }

            b = true;

            return b;
        }

        /// <summary>
        /// This override still runs when called through a DisplayTextSet reference, so the copy is
        /// always a MemoryIntegrityText.
        /// </summary>
        public override object Clone()
        {
            MemoryIntegrityText dest = new MemoryIntegrityText()
            {
                Title = Title,
                Message = Message,
                LinkUrl = LinkUrl,
                RebootText = RebootText
            };

            foreach(KeyValuePair<MessageBoxResult, string> iter in ButtonTable)
            {
                dest.ButtonTable.Add(iter.Key, iter.Value);
            }
            

            return dest;
        }
    }
}
