/*
 * Plain value types for color transitions and pin layouts. ColorData pairs two unsigned values,
 * DiffColor groups one ColorData per channel with a time, TransitionData adds start and end colors
 * and its own time, and PinHeader holds six integers. None of them does more than copy fields.
 */
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Markup;
using System.Windows.Resources;
using LedUsbDongle.UsbDongleITE8297;
 

namespace LedUsbDongle.LED_V4
{
    public struct ColorData
    {
        public uint dirVal;
        public uint colrVal;

        public ColorData(uint _dVal, uint _cVal)
        {
            dirVal = _dVal;
            colrVal = _cVal;
        }
    }
    public struct DiffColor
    {
        public ColorData cR;
        public ColorData cG;
        public ColorData cB;

        public ushort uTime;
 

        public DiffColor(ColorData _dr, ColorData _dg, ColorData _db, ushort _ut)
        {
            cR = new ColorData(_dr.dirVal, _dr.colrVal);
            cG = new ColorData(_dg.dirVal, _dg.colrVal);
            cB = new ColorData(_db.dirVal, _db.colrVal);
            uTime = _ut;
        }
    }

    public struct TransitionData
    {
        /// <summary>
        /// Written in full because System.Windows.Media, imported here, has its own Color type that
        /// the short name would bind to.
        /// </summary>
        public System.Drawing.Color cStart;
        public System.Drawing.Color cEnd;

        public DiffColor difColor;

        public ushort uTrTime;

        public TransitionData(System.Drawing.Color _cs, System.Drawing.Color _ce, DiffColor _dc, ushort _ut)
        {
            cStart = _cs;
            cEnd = _ce;
            // Fields are copied one by one. Struct assignment copies values, so the result shares
            // no storage with _dc.
            difColor = new DiffColor();
            difColor.cR = _dc.cR;
            difColor.cG = _dc.cG;
            difColor.cB = _dc.cB;
            difColor.uTime = _dc.uTime;
            uTrTime = _ut;
        }

    }

    public struct PinHeader
    {
        public int phMcuAddr;
        public int phDivision;
        public int ph_R;
        public int ph_G;
        public int ph_B;
        public int ph_W;

        public PinHeader(int _addr, int _div, int _pR, int _pG, int _pB, int _pW)
        {
            phMcuAddr = _addr;
            phDivision = _div;
            ph_R = _pR;
            ph_G = _pG;
            ph_B = _pB;
            ph_W = _pW;
        }
        
        /// <summary>
        /// As a struct method, this changes only the instance it is called on. Calling it on a
        /// copy, such as one read from a list indexer, leaves the stored value unchanged.
        /// </summary>
        public void CopyFrom(PinHeader _source)
        {
            phMcuAddr = _source.phMcuAddr;
            phDivision = _source.phDivision;
            ph_R = _source.ph_R;
            ph_G = _source.ph_G;
            ph_B = _source.ph_B;
            ph_W = _source.ph_W;
        }

    }
}
