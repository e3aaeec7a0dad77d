/*
 * Writes diagnostic messages to the Windows event log and, when configured, to a text file. When
 * bShowMsg is true, wrLog writes to the Application log under the source named by m_Name; it then
 * appends a timestamped line to m_logfile. File logging stays off until m_logfile names a file
 * that already exists, because the file is never created here. Exceptions in both parts are caught
 * and dropped, so wrLog does not pass them to the caller.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace LedUsbDongle
{
    public static class LogFile
    {
        public static string m_Name = "IXTELIO_rgbDongle_UC_Lib";
        public static string m_logfile = "";

        public static void wrLog(String log, bool bShowMsg = true)
        {
            if (bShowMsg)
            {
                const string app_log = "Application";  // Define app_log for crude logger.
                try
                {
                    // Create the source, if it does not already exist. 
                    if (!EventLog.SourceExists(m_Name))
                    {
                        // Registering a new source can throw. The catch then tries to record that
                        // failure under the same source, and if that also fails, the message is
                        // lost.
                        EventLog.CreateEventSource(m_Name, app_log);
                    }

                    EventLog.WriteEntry(m_Name, log, EventLogEntryType.Information);
                }
                catch (Exception ex)
                {
                    try
                    {
                        EventLog.WriteEntry(m_Name, "Write eventlog fail - " + ex.Message, EventLogEntryType.Information);
                    }
                    catch (Exception)
                    {
                    }
                }
            }


            //
            // write log file
            //
            if (m_logfile != null)
            {
                // An empty or missing path skips file logging. FileMode.Append would create a
                // file, so this check keeps logging off until the file exists.
                if (m_logfile != "" && File.Exists(m_logfile))
                {
                    try
                    {
                        FileStream IOStream = new FileStream(m_logfile, FileMode.Append, FileAccess.Write);
                        StreamWriter writer = new StreamWriter(IOStream);
                        System.DateTime systime = System.DateTime.Now;
                        // Each line holds the source name, a tab, the month/day/year and 24-hour
                        // time, a dash, then the message.
                        string record = String.Format("{0}\t{1:MM/dd/yyyy HH:mm:ss} - {2}", m_Name, systime, log);
                        writer.WriteLine(record);
                        writer.Close();
                        IOStream.Close();
                    }
                    catch (Exception)
                    {                        
                    }
                }
            }
        }
    }
}
