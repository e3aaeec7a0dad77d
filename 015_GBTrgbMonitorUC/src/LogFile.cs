using System;
using System.IO;

namespace GBT_rgbMonitor_UC
{
    /// <summary>
    /// Log of the monitor RGB page, as in the other RGB parts: lines are appended only when the
    /// file m_logfile names (GBT_rgbMonitor_UC_Log.txt beside the DLL) already exists.
    /// </summary>
    public static class LogFile
    {
        public static string m_Name = "GBT_rgbMonitor_UC";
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
