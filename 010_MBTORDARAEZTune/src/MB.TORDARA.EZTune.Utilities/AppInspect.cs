/*
 * Tells whether a stand-alone application is installed by walking the local machine's uninstall
 * keys and comparing each program's DisplayName with the name of the AppFunctions value. The
 * native key is searched before the WOW6432Node one. One shared instance is reached through
 * Instance.
 */
namespace MB.TORDARA.EZTune.Utilities
{
    using System;
    using Microsoft.Win32;

    /// <summary>
    /// Finds the stand-alone applications among the installed programs (the uninstall entries of
    /// Windows, 64- and 32-bit).
    /// </summary>
    public class AppInspect
    {
        private static readonly string[] s_uninstallKeys =
        {
            @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall",
            @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall"
        };

        private AppInspect()
        {
        }

        public static AppInspect Instance { get; } = new AppInspect();

        /// <summary>
        /// True when an installed program's display name starts with the application's name.
        /// </summary>
        public bool IsInstall(AppFunctions app)
        {
            foreach (string uninstallKey in s_uninstallKeys)
            {
                using (RegistryKey programs = Registry.LocalMachine.OpenSubKey(uninstallKey))
                {
                    // A key that does not exist opens as null and is skipped, so the search goes
                    // on with the next path.
                    if (programs == null)
                    {
                        continue;
                    }

                    foreach (string programKey in programs.GetSubKeyNames())
                    {
                        using (RegistryKey program = programs.OpenSubKey(programKey))
                        {
                            // Subkeys that cannot be opened, and entries with no string
                            // DisplayName, are passed over.
                            string displayName = program?.GetValue("DisplayName") as string;
                            // For AppFunctions.SIV the text is "SIV", so "siv monitor" matches:
                            // case is ignored and only the start is compared. The first match ends
                            // the whole search.
                            if (displayName != null && displayName.StartsWith(app.ToString(), StringComparison.OrdinalIgnoreCase))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
    }
}
