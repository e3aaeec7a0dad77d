// Stand-in for the Windows Runtime launcher (Windows.System.Launcher): hands a URI to the shell.
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Windows.System
{
    public static class Launcher
    {
        // True when the shell took the URI, false when nothing opens it.
        public static Task<bool> LaunchUriAsync(Uri uri)
        {
            return Task.Run(() =>
            {
                try
                {
                    Process.Start(new ProcessStartInfo(uri.ToString()) { UseShellExecute = true });
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            });
        }

        // The options only tell Windows whether to warn before opening the URI; nothing asks here.
        public static Task<bool> LaunchUriAsync(Uri uri, LauncherOptions options)
        {
            return LaunchUriAsync(uri);
        }
    }

    public sealed class LauncherOptions
    {
        public bool TreatAsUntrusted { get; set; }
    }
}
