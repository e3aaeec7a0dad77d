/*
 * Writes each message to the debug output and appends a timestamped copy to the log file when one
 * is set. The #define makes the Debug.WriteLine calls in this file active in every build.
 */
#define DEBUG
using System;
using System.IO;

namespace VelleVex
{
    internal static class LogFile
    {
        public static string m_Name = "VelleVex";
        public static string m_logfile = "";

        public static void wrLog(string log, bool bShowMsg = false)
        {
            string msg = m_Name + " - ";
            msg += log;
            System.Diagnostics.Debug.WriteLine(msg);
            // The file is never created here, so nothing reaches disk until it exists. Any write
            // error is swallowed.
            if (m_logfile != null && m_logfile != "" && File.Exists(m_logfile))
            {
                try
                {
                    FileStream fs = new FileStream(m_logfile, FileMode.Append, FileAccess.Write);
                    StreamWriter sw = new StreamWriter(fs);
                    DateTime now = DateTime.Now;
                    string line = string.Format("{0}\t{1:MM/dd/yyyy HH:mm:ss} - {2}", m_Name, now, log);
                    sw.WriteLine(line);
                    sw.Close();
                    fs.Close();
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
