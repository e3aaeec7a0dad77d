namespace Norrano.IC.Profile
{
    using System.IO;

    /// <summary>
    /// Folders of the profile files.
    /// </summary>
    public static class ICFilePath
    {
        /// <summary>
        /// The profile folder of an application type: Profiles\&lt;type&gt; beside this library.
        /// </summary>
        /// <param name="appType">The application type.</param>
        /// <param name="bCreate">Create the folder when it is missing.</param>
        public static string ToDirectoryPath(ICAPPTypes appType, bool bCreate)
        {
            string directoryPath = Path.Combine(Path.GetDirectoryName(typeof(ICFilePath).Assembly.Location), "Profiles", appType.ToString());

            if (bCreate)
            {
                Directory.CreateDirectory(directoryPath);
            }
            return directoryPath;
        }
    }
}
