namespace GCC_Main_COMM_Fun
{
    /// <summary>A plug-in class whose device came (USB_Status true) or went.</summary>
    public class USB_Change_Lib_Class
    {
        public string Lib_Class_Name = "";
        public bool USB_Status;
    }
}
