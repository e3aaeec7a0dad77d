using System;
using System.Diagnostics;
using System.IO;

namespace RgbMonitor
{
    /// <summary>
    /// Log of the monitor LED library, as in the other RGB libraries: lines are appended only when
    /// the file m_logfile names already exists (MONT_RGB_Cap points it beside the assembly);
    /// bShowMsg also writes the line to the Application event log.
    /// </summary>
    public static class LogFile
    {
        public static string m_Name = "RgbMonitor";
        public static string m_logfile = "";

        public static void wrLog(string log, bool bShowMsg = false)
        {
            if (bShowMsg)
            {
                try
                {
                    EventLog.WriteEntry(m_Name, log, EventLogEntryType.Information);
                }
                catch (Exception)
                {
                }
            }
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
