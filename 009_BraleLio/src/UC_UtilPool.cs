using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Norrano.IC.Profile;
using System.Diagnostics;
using System.Timers;
using System.Windows.Threading;
using System.Windows.Media.Imaging;

namespace BraleLio
{
    /// <summary>
    /// Converts a numeric value into an image brush for the matching button image.
    /// </summary>
    public class IntToImgConverter : IValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the target property, as a type reference (<see cref="T:System.Type" /> for Microsoft .NET, a <see cref="T:System.TypeReference" /> object for Mono).</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string sUri = "";

            // Unboxing needs a boxed double. A boxed int throws InvalidCastException and null
            // throws NullReferenceException; only NaN yields null here.
            if (Double.IsNaN((double)value))
            {
                return null;
            }

            // The sign is dropped and the fraction truncated, so -200.0 and 200.7 both select 200.
            // Any other value returns no brush.
            int iConvertVol = (int)Math.Abs((double)value);

            switch (iConvertVol)
            {
                case 200:
                    sUri = "pack://application:,,,/BraleLio;component/Images/normal/cmb_200.png";
                    break;
                case 400:
                    sUri = "pack://application:,,,/BraleLio;component/Images/normal/cmb_400.png";
                    break;
                default:
                    return null;
            }

            // A null or unrecognised parameter keeps the "normal" image. Replace changes every
            // "normal" in the path; here only the folder name contains it.
            string sEventType = (string)parameter;
            switch (sEventType)
            {
                case "HOVER":
                    sUri = sUri.Replace("normal", "enter");
                    break;
                case "CLICK":
                    sUri = sUri.Replace("normal", "click");
                    break;
                case "DISABLE":
                    sUri = sUri.Replace("normal", "disable");
                    break;
                default:
                    break;
            }

            BitmapImage bi3 = new BitmapImage();
            
            // On a load failure the message goes only to the console, and a brush is still
            // returned.
            try
            {
                bi3.BeginInit();
                // OnLoad reads the whole image during EndInit, so no stream stays open after this
                // call.
                bi3.CacheOption = BitmapCacheOption.OnLoad;
                bi3.UriSource = new Uri(sUri);
                bi3.EndInit();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            return (new System.Windows.Media.ImageBrush
            {
                ImageSource = bi3,
                Stretch = System.Windows.Media.Stretch.Uniform
            });
        }

        /// <summary>
        /// Converting back is not supported.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// Never returns.
        /// </returns>
        /// <exception cref="System.NotSupportedException">
        /// </exception>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Class LogFile.
    /// </summary>
    public static class LogFile
    {
        public static string m_Name = "BraleLio";
        /// <summary>
        /// While this is blank or names a missing file, nothing is written to a file. The file is
        /// never created here.
        /// </summary>
        public static string m_logfile = "";

        /// <summary>
        /// Logs file
        /// </summary>
        /// <param name="log">log string</param>
        /// <param name="bShowMsg">true : also write the log msg to the event log.</param>
        public static void wrLog(string log, bool bShowMsg = false)
        {
            // DebugView Trace
            System.Diagnostics.Trace.WriteLine(m_Name + " - " + log);

            // Event log
            if (bShowMsg)
            {
                string Application = m_Name;
                string sLog = "Application";

                // If SourceExists or CreateEventSource fails, the event log entry is skipped.
                bool bSourceReady = true;
                try
                {
                    if (!EventLog.SourceExists(Application))
                    {
                        EventLog.CreateEventSource(Application, sLog);
                    }
                }
                catch (Exception e)
                {
                    bSourceReady = false;
                    System.Diagnostics.Trace.WriteLine(m_Name + " - Event source check fail - " + e.Message);
                }
                if (bSourceReady)
                {
                    try
                    {
                        EventLog.WriteEntry(Application, log, EventLogEntryType.Information);
                    }
                    catch (Exception e)
                    {
                        // This fallback write is not guarded; an exception from it reaches the caller.
                        EventLog.WriteEntry(Application, "Write eventlog fail - "+  e.Message , EventLogEntryType.Information);
                    }
                }
            }

            DateTime curtime = DateTime.Now;
            // Each line is the name, a tab, month/day/year with 24-hour time, then the message.
            // "/" prints the culture's date separator.
            string logFormat = string.Format("{0}\t{1:MM/dd/yyyy HH:mm:ss} - {2}", m_Name, curtime, log);

            if (!string.IsNullOrWhiteSpace(m_logfile) && File.Exists(m_logfile))
            {
                try
                {
                    // Any failure opening or writing is swallowed, so the file step never throws.
                    // Closing the writer flushes the line.
                    FileStream fs = new FileStream(m_logfile, FileMode.Append, FileAccess.Write);
                    StreamWriter wr = new StreamWriter(fs);
                    wr.WriteLine(logFormat);
                    wr.Close();
                    fs.Close();
                }
                catch (Exception)
                { }
            }
        }
    }





}
// End of File.
