namespace MB_Update_Lib
{
    /// <summary>Identity of the board as its BIOS reports it.</summary>
    public class MB_BDR_Info_Class
    {
        public string BiosPartNumber { get; set; } = string.Empty;
        public string BiosVersion { get; set; } = string.Empty;
        public string ModelName { get; set; } = string.Empty;
    }
}
