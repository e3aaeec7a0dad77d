/*
 * A struct pairing an int index with a list; copies share one list.
 */
using System;
using System.Collections.Generic;

namespace BraleLio
{
    struct ZoneLinkageInfo
    {
        public int      iParamIdx;
        public List<Int32> lstLinkageZone;
    }
   
   
}
