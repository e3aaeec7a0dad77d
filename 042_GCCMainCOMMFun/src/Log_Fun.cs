using System;
using System.IO;

namespace GCC_Main_COMM_Fun
{
    /// <summary>
    /// The host's log. Create_Log_File makes the log file (the Log setting turns it on);
    /// Save_to_Log appends a line while that file exists, from any part loaded in the process.
    /// </summary>
    public static class Log_Fun
    {
        private static readonly object Log_Lock = new object();

        public static string Log_File_Path
        {
            get { return Path.Combine(Tool_Fun.Get_Current_Run_Path(), "GCC_Log.txt"); }
        }

        public static void Create_Log_File()
        {
            try
            {
                lock (Log_Lock)
                {
                    if (!File.Exists(Log_File_Path))
                        File.WriteAllText(Log_File_Path, "");
                }
            }
            catch (Exception)
            {
            }
        }

        public static void Save_to_Log(string Fun_Name, string Message)
        {
            try
            {
                lock (Log_Lock)
                {
                    if (File.Exists(Log_File_Path))
                        File.AppendAllText(Log_File_Path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + Fun_Name + "] " + Message + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
