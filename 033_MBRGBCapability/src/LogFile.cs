/*
 * Writes messages to the Windows Application event log when asked, and appends each one to a text
 * file whose path callers set in m_logfile. The file is written only if it already exists, and any
 * error while appending to it is caught and ignored.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace MB_RGB_Capability
{
    public static class LogFile
    {
        /// <summary>
        /// Used both as the event log source name and as the first field of every line written to
        /// the file.
        /// </summary>
        public static string m_Name = "MB_RGB_Capability";
        /// <summary>
        /// An empty or null path turns file logging off; the MB_RGB_Cap constructor sets it.
        /// </summary>
        public static string m_logfile = "";

        public static void wrLog(string log, bool bShowMsg = false)
        {
            if (bShowMsg)
            {
                string sCaption = m_Name;

                string sMachineName = "Application";

                // The source has to be registered before WriteEntry can use it, so it is created
                // under the Application log on first use.
                if (!EventLog.SourceExists(sCaption))
                {
                    EventLog.CreateEventSource(sCaption, sMachineName);
                }

                try
                {
                    EventLog.WriteEntry(sCaption, log, EventLogEntryType.Information);
                }
                catch (Exception err)
                {
                    // The fallback write sits outside the try, so if it also fails, the exception
                    // leaves the method.
                    EventLog.WriteEntry(sCaption, "Write eventlog fail - " + err.Message, EventLogEntryType.Information);
                }
            }
            // FileMode.Append would create a missing file, so the File.Exists check limits logging
            // to a file that is already in place.
            if (m_logfile != null && m_logfile != "" && File.Exists(m_logfile))
            {
                try
                {
                    FileStream oFileStream = new FileStream(m_logfile, FileMode.Append, FileAccess.Write);
                    StreamWriter oStreamWriter = new StreamWriter(oFileStream);
                    DateTime t = DateTime.Now;
                    // Line layout is the name, a tab, month/day/year with 24-hour time, " - ",
                    // then the message.
                    string s = string.Format("{0}\t{1:MM/dd/yyyy HH:mm:ss} - {2}", m_Name, t, log);

                    oStreamWriter.WriteLine(s);
                    oStreamWriter.Close();
                    oFileStream.Close();
                }
                catch (Exception)
                {
                }

            }
        }

    }
}
