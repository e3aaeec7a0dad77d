/*
 * Supplies a single, lazily built NLog LogFactory, configured from an .nlog file beside the
 * executing assembly when that file exists. For example, App.dll looks for App.nlog. If the file
 * is missing the factory keeps no configuration, and an error while loading the XML falls back to
 * a fresh, unconfigured factory.
 */
using System;
using System.IO;
using System.Reflection;

using NLog;
using NLog.Config;

namespace MB.TORDARA.EZTune
{
    class EZTuneLogManager
    {
        #region Class properties declaration region
        public static LogFactory Instance
        {
            get
            {
                return m_instance.Value;
            }
        }
        #endregion

        #region Class static method
        public static string GetFilePath()
        {
            return Path.ChangeExtension(Assembly.GetExecutingAssembly().Location, ".nlog");
        }

        private static LogFactory BuildLogFactory()
        {
            LogFactory result = null;
            string location = string.Empty;
            LoggingConfiguration config = null;
            try
            {
                location = GetFilePath();
                result = new LogFactory();
                if (File.Exists(location) == true)
                {
                    config = new XmlLoggingConfiguration(location, result);
                    result.Configuration = config;
                }
            }
            catch (Exception)
            {
                result = new LogFactory();
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Lazy's default thread-safe mode runs BuildLogFactory only once, even when Instance is
        /// first read from several threads at the same time.
        /// </summary>
        private static Lazy<LogFactory> m_instance = new Lazy<LogFactory>(BuildLogFactory);
    }
}
