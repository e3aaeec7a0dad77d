namespace BraleLio
{
    using System;
    using System.Windows;
    /// <summary>
    /// Button selected event arguments.
    /// </summary>
    public class ucBtnSelectedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the type of the button.
        /// </summary>
        public int BtnType { get; private set; }
        /// <summary>
        /// Gets the zone.
        /// </summary>
        public int Zone { get; private set; }
        /// <summary>
        /// Gets the type of the RGB.
        /// </summary>
        /// <value>
        /// The type of the RGB.
        /// </value>
        public int RgbType { get; private set; }
        /// <summary>
        /// Gets the current mode.
        /// </summary>
        public int CurMode { get; private set; }
        /// <summary>
        /// Gets the pin number.
        /// </summary>
        public int PinNum { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ucBtnSelectedEventArgs"/> class.
        /// </summary>
        /// <param name="_btnType">Type of the button.</param>
        /// <param name="_sZone">The zone.</param>
        /// <param name="_lType">Type of the Led.</param>
        /// <param name="_CurMode">The current mode.</param>
        /// <param name="_PinNum">The pin number.</param>
        public ucBtnSelectedEventArgs(int _btnType, string _sZone, int _lType, int _CurMode, int _PinNum)
        {
            // All five values have private setters, so they are fixed once the constructor
            // returns.
            BtnType = _btnType;
            // The zone arrives as text and is parsed with the current culture. Null, non-numeric
            // or out-of-range text throws here, so construction fails instead of yielding a
            // default zone.
            Zone = int.Parse(_sZone);
            RgbType = _lType;
            CurMode = _CurMode;
            PinNum = _PinNum;
        }
    }
}
