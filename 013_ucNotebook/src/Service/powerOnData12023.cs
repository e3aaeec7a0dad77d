namespace ucNotebook.Service
{
    using nbService = ucNotebook.Service;

    /// <summary>
    /// Groups one or more system snapshots with the dates they were taken. Both dates are stored as
    /// plain strings, with no parsing here.
    /// </summary>
    public class powerOnData12023
    {
        public System.Collections.Generic.List<nbService.SysInfo2023> sysInfo { get; set; }
        public string powerOnDate { get; set; }
        public string udate { get; set; }
    }
}
