/*
 * Holds one tuning setting as a panel row: its value texts and three index positions into them.
 * CurrentIndex and IsEditable raise PropertyChanged so bound views refresh, IsChanged compares the
 * chosen index with the set one, and Clone gives a copy that is detached from the original's
 * listeners and list.
 */
namespace Norrano.EasyTune.Common
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;

    /// <summary>
    /// A tuning setting as a panel shows it: its values as texts (Parameters) and the positions of
    /// the set, the chosen and the default value among them.
    /// </summary>
    public class ControlConfigData : INotifyPropertyChanged, ICloneable
    {
        private int m_currentIndex;
        private bool m_isEditable;

        public ControlConfigData()
        {
            Parameters = new List<string>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int ApplicationId { get; set; }

        public int ApplicationId4Relative { get; set; }

        public string Title { get; set; }

        public string Hint { get; set; }

        public TuningConfigDataType Type { get; set; }

        public List<string> Parameters { get; set; }

        public int CurrentIndex
        {
            get { return m_currentIndex; }
            // Notifies on every set, even when the value is unchanged.
            set { m_currentIndex = value; OnPropertyChanged(nameof(CurrentIndex)); }
        }

        /// <summary>
        /// ActiveIndex and DefaultIndex raise no notification, and neither does IsChanged, so views
        /// bound to them are not told when they change.
        /// </summary>
        public int ActiveIndex { get; set; }

        public int DefaultIndex { get; set; }

        public bool IsEditable
        {
            get { return m_isEditable; }
            set { m_isEditable = value; OnPropertyChanged(nameof(IsEditable)); }
        }

        /// <summary>
        /// The chosen value is not the one set.
        /// </summary>
        public bool IsChanged
        {
            // For example, CurrentIndex 3 and ActiveIndex 3 give false; two -1 positions also
            // compare equal.
            get { return CurrentIndex != ActiveIndex; }
        }

        public virtual object Clone()
        {
            ControlConfigData copy = (ControlConfigData)MemberwiseClone();
            // Without this, the copy's changes would reach the original's subscribers.
            copy.PropertyChanged = null;
            // A new list, so adding to or removing from the copy's values leaves the original's
            // unchanged.
            copy.Parameters = new List<string>(Parameters);
            return copy;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class ControlConfigDataCollection : ObservableCollection<ControlConfigData>
    {
    }
}
