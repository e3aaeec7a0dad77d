using System;
using System.IO;

namespace DisableDevice
{
    public static class Helpers
    {
        /// <summary>Appends one line to the file and creates it if it does not exist.</summary>
        public static void printLog(String filename, String msg)
        {
            FileInfo fileInf = new FileInfo(filename);
            using (StreamWriter writer = fileInf.AppendText())
            {
                writer.WriteLine(msg);
            }
        }
    }
}
