// Stand-in for the Dynamic Lighting helper app (the packaged Dynamic Lighting provider that 025_TalnoRel
// starts, sends its colours to and ends). It serves the named pipe given as its first argument
// (IXTELIO_RGB_Sync_UWP by default), one client at a time: each connection brings one JSON message
// {Message_Type, Color_Value_R, Color_Value_G, Color_Value_B} framed as TalnoRel.StreamString frames it.
// Type 0 sets that colour on every lamp array present (stubs/WinRT) and prints "<device id> R G B" as each
// lamp array reads it back; every message is answered "OK".
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Text;
using Newtonsoft.Json.Linq;
using Windows.Devices.Enumeration;
using Windows.Devices.Lights;
using Windows.UI;

namespace IXTELIO_RGB_Sync_UWP
{
    static class Program
    {
        static void Main(string[] args)
        {
            string pipeName = args.Length > 0 ? args[0] : "IXTELIO_RGB_Sync_UWP";
            var lampArrays = new List<LampArray>();
            DeviceWatcher watcher = DeviceInformation.CreateWatcher(LampArray.GetDeviceSelector());
            watcher.Added += (sender, device) => lampArrays.Add(LampArray.FromIdAsync(device.Id).Result);
            watcher.Start();
            while (true)
            {
                using (var pipe = new NamedPipeServerStream(pipeName, PipeDirection.InOut, 1))
                {
                    pipe.WaitForConnection();
                    try
                    {
                        JObject message = JObject.Parse(ReadString(pipe));
                        if ((int)message["Message_Type"] == 0)
                        {
                            Color color = Color.FromArgb(255, (byte)(int)message["Color_Value_R"], (byte)(int)message["Color_Value_G"], (byte)(int)message["Color_Value_B"]);
                            foreach (LampArray lamps in lampArrays)
                            {
                                lamps.SetColor(color);
                                Color shown = lamps.GetLampColor(0);
                                Console.WriteLine(lamps.DeviceId + " " + shown.R + " " + shown.G + " " + shown.B);
                            }
                            Console.Out.Flush();
                        }
                        WriteString(pipe, "OK");
                    }
                    catch (IOException)
                    {
                        // The client left before its message was whole.
                    }
                }
            }
        }

        static string ReadString(Stream stream)
        {
            int high = stream.ReadByte();
            int low = stream.ReadByte();
            if (low < 0)
                throw new EndOfStreamException();
            byte[] text = new byte[high * 256 + low];
            for (int read = 0, n; read < text.Length; read += n)
            {
                n = stream.Read(text, read, text.Length - read);
                if (n == 0)
                    throw new EndOfStreamException();
            }
            return Encoding.Unicode.GetString(text);
        }

        static void WriteString(Stream stream, string value)
        {
            byte[] text = Encoding.Unicode.GetBytes(value);
            stream.WriteByte((byte)(text.Length / 256));
            stream.WriteByte((byte)(text.Length & 255));
            stream.Write(text, 0, text.Length);
            stream.Flush();
        }
    }
}
