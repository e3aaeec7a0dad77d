using System;
using System.IO;

namespace BelteFen
{
    /// <summary>
    /// Log of the RGB sync page, as in the other RGB libraries: lines are appended only when the
    /// file m_logfile names already exists, so logging is off until it is created.
    /// </summary>
    public static class LogFile
    {
        public static string m_Name = "BelteFen";
        public static string m_logfile = "";

        public static void wrLog(string log)
        {
            if (string.IsNullOrEmpty(m_logfile) || !File.Exists(m_logfile))
                return;
            try
            {
                File.AppendAllText(m_logfile, string.Format("{0}\t{1:MM/dd/yyyy HH:mm:ss} - {2}", m_Name, DateTime.Now, log) + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }
    }
}
