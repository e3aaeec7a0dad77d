/*
 * Holds an integer colour and a byte array, which is null until assigned.
 */
namespace Monitor_Comm_Lib
{
    public class CrossFile
    {
        public int color{get;set;}
        public byte[] bArray{get;set;}

        public CrossFile()
        {
            color = 0;
            bArray = null;
        }    
    }
}
