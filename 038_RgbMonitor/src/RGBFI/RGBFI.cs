using System;
using System.Collections.Generic;

namespace RGBFI
{
    /// <summary>
    /// An RGB device as its capability library drives it: identity, the zone colours, a JSON
    /// setting (sInfo) and Apply with a ModeType option.
    /// </summary>
    public interface IRGBDev
    {
        int DevId { get; }
        string DeviceName { get; }
        string sInfo { get; set; }
        IRGBValCollection RGBs { get; set; }
        int SetAllLedColor(UInt32 rgb_val);
        void QueryInfo(int Option);
        int Apply(int Option);
        int SetZoneEffect(int iZone, int iPattern, int iColor, int iBriLv, int iSpLv);
        void Free();
    }

    /// <summary>The colour of each zone, zone 0 first.</summary>
    public interface IRGBValCollection
    {
        int Count { get; }
        RGBVal this[int index] { get; }
        void Add(RGBVal val);
    }

    public class RGBValCollection : IRGBValCollection
    {
        private readonly List<RGBVal> vals = new List<RGBVal>();

        public int Count { get { return vals.Count; } }

        public RGBVal this[int index]
        {
            get { return vals[index]; }
        }

        public void Add(RGBVal val)
        {
            vals.Add(val);
        }
    }

    public class RGBVal
    {
        private readonly int R, G, B;

        public RGBVal(int r, int g, int b)
        {
            R = r;
            G = g;
            B = b;
        }

        /// <summary>0x00RRGGBB.</summary>
        public UInt32 RGBtoUInt32()
        {
            return (UInt32)(((R & 0xFF) << 16) | ((G & 0xFF) << 8) | (B & 0xFF));
        }
    }
}
