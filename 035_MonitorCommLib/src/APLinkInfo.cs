/*
 * Two plain data holders link a model or application to a picture mode. APLinkData is marked for
 * data-contract serialization, and all four of its members take part: two fields and two
 * properties.
 */
using System;
using System.Runtime.Serialization;

namespace Monitor_Comm_Lib
{
    public class APLinkNotify
    {
        public string ModelName;
        public int PictureModeID;
        public string PictureModeName;

        public APLinkNotify()
        {
			// A fresh notification has empty strings, not nulls, and a PictureModeID of -1.
			ModelName = PictureModeName = String.Empty;
			PictureModeID = -1;
        }
    }

    [DataContract]
    public class APLinkData
    {
        [DataMember]
        public int PictureModeID;
        [DataMember]
        public string PictureModeName { get; set; }
        [DataMember]
        public string AppName { get; set; }
        [DataMember]
        public string AppPath;

        public APLinkData(int PID, string PName, string ApName, string APPath)
        {
            PictureModeID = PID;
            PictureModeName = PName;
            AppName = ApName;
            AppPath = APPath;
        }
    }
}
