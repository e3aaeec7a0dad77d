/*
 * Plain value structs that carry layout and area data between parts of the program:
 * LightLayoutInfo keeps each field of a light layout entry as text, so callers must parse the
 * positions and sizes themselves. AreaInfo ties a zone to an index, a button type, a selection
 * flag and a parameter index. WaveAssocInfo pairs a zone with pattern and color numbers, and
 * DefColorInfo pairs a key string with a color. Being structs, they are copied on assignment, so
 * changing a copy leaves the stored one as it was.
 */
using System.Windows.Controls;

namespace BraleLio
{
    /// <summary>
    /// Light layout information.
    /// </summary>
    struct LightLayoutInfo
    {
        public string szZone;
        public string szType;
        public string szlType;
        public string szLinkTo;
        public string szPinNum;
        public string szSize;
        public string szLeft;
        public string szTop;
        public string szTag;
        public string szBubType;
        public string szBubLeft;
        public string szBubTop;
        public string szMargin_Top;
        public string szMargin_Side;

        /// <summary>
        /// Copies the fourteen arguments into the fields in the same order; since every one is a
        /// string, passing two arguments in swapped order still compiles.
        /// </summary>
        public LightLayoutInfo(string _zone, string _type, string _ltype, string _linkage, string _pin_num, string _size ,string _left ,string _top,
                                string _tag, string _bub_type, string _bub_left, string _bub_top, string _marg_top, string _marg_side)
        {
            szZone = _zone;
            szType = _type;
            szlType = _ltype;
            szLinkTo = _linkage;
            szPinNum = _pin_num;
            szSize = _size;
            szLeft = _left;
            szTop = _top;
            szTag = _tag;
            szBubType = _bub_type;
            szBubLeft = _bub_left;
            szBubTop = _bub_top;
            szMargin_Top = _marg_top;
            szMargin_Side = _marg_side;
        }
    }

    struct AreaInfo
    {
        public int iZone;
        public int iColl_idx;
        public int iBtnType;
        public int iSelected;
        public int iParaIdx;

        /// <summary>
        /// With no parameter index given, iParaIdx is set to -1 and iSelected starts at 0.
        /// </summary>
        public AreaInfo(int _zone, int _idx, int _btnType)
        {
            iZone = _zone;
            iColl_idx = _idx;
            iBtnType = _btnType;
            iSelected = 0;
            iParaIdx = -1;
        }
        /// <summary>
        /// Same as the shorter constructor, except that iParaIdx takes the given index; iSelected
        /// still starts at 0.
        /// </summary>
        public AreaInfo(int _zone, int _idx, int _btnType, int _paramIdx)
        {
            iZone = _zone;
            iColl_idx = _idx;
            iBtnType = _btnType;
            iSelected = 0;
            iParaIdx = _paramIdx;
        }
    }
    struct WaveAssocInfo
    {
        public int iZone;
        public int iPattern;
        public int iColor;

        public WaveAssocInfo(int _zone, int _patt, int _color)
        {
            iZone = _zone;
            iPattern = _patt;
            iColor = _color;
        }
    }
    struct DefColorInfo
    {
        public string KeyStr;
        public int iColor;

        public DefColorInfo(string _str, int _clr)
        {
            KeyStr = _str;
            iColor = _clr;
        }
    }
}
