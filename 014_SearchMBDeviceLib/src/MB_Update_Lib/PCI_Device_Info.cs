namespace MB_Update_Lib
{
    /// <summary>
    /// One present device of the board: DevID is DEV and VEN (or the USB/HID VID), SubID the
    /// SUBSYS (or PID), Source_ID its hardware ID and PCI_ver its installed driver version.
    /// Fields, as the search passes PCI_ver as an out argument; the strings start empty.
    /// </summary>
    public class PCI_Device_Info
    {
        public int DevID;
        public int SubID;
        public int RevID;
        public string Source_ID = string.Empty;
        public string PCI_ver = string.Empty;
    }
}
