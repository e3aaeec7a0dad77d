/*
 * Holds a message box's title, message and button labels keyed by result. Equals compares Title
 * and Message with a case-insensitive invariant comparison, but the button tables only by count,
 * so tables with different labels can still be equal. Clone copies the strings and builds a new
 * dictionary with the same pairs.
 */
using System;
using System.Windows;
using System.Collections.Generic;

namespace MB.TORDARA.EZTune.Languages
{
    public class DisplayTextSet : IEquatable<DisplayTextSet>, ICloneable
    {
        public DisplayTextSet()
        {
            Title = null;
            Message = null;
            ButtonTable = new Dictionary<MessageBoxResult, string>();
        }

        public string Title { get; set; }
        public string Message { get; set; }
        public Dictionary<MessageBoxResult, string> ButtonTable { get; set; }

        /// <summary>
        /// A null other throws, because its members are read directly.
        /// </summary>
        public bool Equals(DisplayTextSet other)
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

            b = true;

            return b;
        }

        /// <summary>
        /// Virtual so that MemoryIntegrityText can return its own type carrying its extra fields.
        /// </summary>
        public virtual object Clone()
        {
            Dictionary<MessageBoxResult, string>.Enumerator iter;
            
            DisplayTextSet dest = new DisplayTextSet()
            {
                Title = Title,
                Message = Message
            };

            iter = ButtonTable.GetEnumerator();
            while (iter.MoveNext())
            {
                dest.ButtonTable.Add(iter.Current.Key, iter.Current.Value);
            }

            return dest;
        }
    }
}
