/*
 * Declares monitor connection types and three property-bag classes for named items, hot keys and
 * adjustable monitor items. Each parameterless constructor sets its strings to empty and its
 * integers to -1 or 0, so a fresh object never holds a null string.
 */
namespace Monitor_Comm_Lib
{
    /// <summary>
    /// The MonitorType_ names are aliases with the same values. For example, MonitorType_Usb equals
    /// USB, which is 1.
    /// </summary>
    public enum MonitorType { Unknow = 0, USB,HDMI, MonitorType_Unknow = Unknow, MonitorType_Usb = USB, MonitorType_Hdmi = HDMI };

    public class GBT_Item_Name
    {
	    public string Name{ get; set; }
        public int Id { get; set; }

        public GBT_Item_Name()
        {
			Name = string.Empty;
			Id = -1;
        }

        /// <summary>
        /// str is stored as given, so passing null leaves Name null.
        /// </summary>
        public GBT_Item_Name(int id, string str)
        {
			Name = str;
			Id = id;
        }
    };

    public class HotKeyItem
    {
        public string Name { get; set; }
        public int Id { get; set; }
        public int Combo1Select { get; set; }
        public int Combo2Select { get; set; }

        public HotKeyItem()
        {
            Id = Combo1Select = Combo2Select = -1;
            Name = string.Empty;
        }
    };

    public class MonitorItem
    {
        public int ItemID { get; set; }
        public int ItemValue { get; set; }
        public int ItemDefaultValue { get; set; }
        public int ItemEnabled { get; set; }
        public string ItemName { get; set; }
        public string ItemStrReserved { get; set; }
        public string ItemDateOrTemplate { get; set; }

        public MonitorItem()
        {
            // Every integer here defaults to 0, unlike the -1 used by HotKeyItem and
            // GBT_Item_Name.
            ItemID = ItemValue = ItemDefaultValue = ItemEnabled = 0;
            ItemStrReserved = ItemName = string.Empty;
            ItemDateOrTemplate = string.Empty;
        }
    };
}
