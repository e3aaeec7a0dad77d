/*
 * Returns the executing assembly's full path and its directory, so files can be found beside the
 * program whatever the working directory is.
 */
using System.IO;
using System.Reflection;

namespace MB.TORDARA.EZTune
{
    class EZTuneWorkspace
    {
        #region Class static method
        public static string GetFilePath()
        {
            return Assembly.GetExecutingAssembly().Location;
        }

        public static string GetDirectory()
        {
            return Path.GetDirectoryName(EZTuneWorkspace.GetFilePath());
        }
        #endregion
    }
}
