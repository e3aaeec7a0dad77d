// Stand-in for the music capture service (see Capture_Server.cs): MusicCapture.exe [port] [LED count].
using System;
using Microsoft.Win32;

namespace MusicCapture
{
    public static class Program
    {
        /// <summary>
        /// Starts the server and writes its port to HKCU\SOFTWARE\GCC MUSIC_WEBSOCKET_PORT, where the
        /// sync page looks for it; runs until Enter.
        /// </summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 0;
            int leds = args.Length > 1 ? int.Parse(args[1]) : 1;
            using (var server = new Capture_Server(port, leds))
            {
                server.Start();
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\GCC"))
                    key.SetValue("MUSIC_WEBSOCKET_PORT", server.Port.ToString());
                Console.WriteLine("ws://localhost:" + server.Port + "/ws/");
                Console.ReadLine();
            }
        }
    }
}
