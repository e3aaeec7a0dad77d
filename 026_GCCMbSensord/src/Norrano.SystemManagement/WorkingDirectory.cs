namespace Norrano.SystemManagement
{
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// The current directory of the process.
    /// </summary>
    public class WorkingDirectory
    {
        /// <summary>
        /// Makes the folder of the program's exe the current directory, so that files beside it
        /// are found by their names alone.
        /// </summary>
        public void Change2ExeDirectory()
        {
            Directory.SetCurrentDirectory(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location));
        }
    }
}
