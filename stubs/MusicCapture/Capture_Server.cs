// Stand-in for the music capture service that the RGB sync page (012_BelteFen) drives in music mode:
// a WebSocket server on 127.0.0.1 at ws://localhost:<port>/ws/ that takes Capture_Lib_Args JSON
// messages and, once capturing and asked for the cycle pattern, sends Set_Color messages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using GBT_Comm_Fun;

namespace MusicCapture
{
    public class Capture_Server : IDisposable
    {
        private readonly TcpListener listener;
        private readonly int leds;

        /// <summary>Port 0 takes a free one; Port tells which after the start.</summary>
        public Capture_Server(int port, int led_Count)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            leds = led_Count;
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        new Thread(() => Serve(client)) { IsBackground = true }.Start();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Stop();
        }

        /// <summary>One client: the handshake, then its messages until it closes.</summary>
        private void Serve(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                var session = new Session();
                try
                {
                    if (!Handshake(stream))
                        return;
                    while (true)
                    {
                        int opcode;
                        byte[] data = Read_Message(stream, out opcode);
                        if (opcode == 8)
                        {
                            session.Running = false;
                            Send_Frame(stream, 8, data);
                            return;
                        }
                        // Binary messages and unknown opcodes are dropped without a reply; RFC
                        // 6455 has an endpoint fail the connection when a frame carries an opcode
                        // it does not know.
                        if (opcode == 9)
                            Send_Frame(stream, 10, data);
                        else if (opcode == 1)
                            Command(stream, session, Encoding.UTF8.GetString(data));
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    session.Running = false;
                }
            }
        }

        private class Session
        {
            public bool Capturing;
            public volatile bool Running;
            public int Sel_Peaks_Index;
            public double peakThreshold;
        }

        private void Command(NetworkStream stream, Session session, string json)
        {
            var args = Json_Fun.From_Json_String(json, typeof(Capture_Lib_Args)) as Capture_Lib_Args;
            if (args == null)
                return;
            switch (args.Cmd)
            {
                case Capture_Lib_Cmd.Start_Capture:
                    session.Capturing = true;
                    session.Sel_Peaks_Index = args.CAP_RAW_Data.Sel_Peaks_Index;
                    session.peakThreshold = args.CAP_RAW_Data.peakThreshold;
                    break;
                case Capture_Lib_Cmd.Start_Cycle_Pattern:
                    if (session.Capturing && !session.Running)
                    {
                        session.Running = true;
                        new Thread(() => Cycle(stream, session)) { IsBackground = true }.Start();
                    }
                    break;
            }
        }

        /// <summary>
        /// The cycle pattern: every 50 ms one Set_Color message with a colour for each LED, the LEDs
        /// spread over the colour wheel, turning by (peak index + 1) * 10 degrees a message, at the
        /// brightness of the peak threshold. RAW_Data: LED index (4 bytes, little-endian), R, G, B.
        /// </summary>
        private void Cycle(NetworkStream stream, Session session)
        {
            try
            {
                for (int step = 0; session.Running; step++)
                {
                    var reply = new Capture_Lib_Args { Cmd = Capture_Lib_Cmd.Set_Color, RGB_RAW_Datas = new List<Music_RGB_RAW_Data>() };
                    reply.CAP_RAW_Data.Sel_Peaks_Index = session.Sel_Peaks_Index;
                    reply.CAP_RAW_Data.peakThreshold = session.peakThreshold;
                    for (int i = 0; i < leds; i++)
                    {
                        double hue = (step * (session.Sel_Peaks_Index + 1) * 10 + i * 360.0 / leds) % 360;
                        byte[] raw = new byte[7];
                        BitConverter.GetBytes(i).CopyTo(raw, 0);
                        Hue_To_Rgb(hue, session.peakThreshold, raw, 4);
                        reply.RGB_RAW_Datas.Add(new Music_RGB_RAW_Data { RAW_Data = raw });
                    }
                    Send_Frame(stream, 1, Encoding.UTF8.GetBytes(Json_Fun.Get_Json_String(reply, typeof(Capture_Lib_Args))));
                    Thread.Sleep(50);
                }
            }
            catch (Exception)
            {
                session.Running = false;
            }
        }

        /// <summary>Full-saturation colour of that hue, scaled by level (0 to 1).</summary>
        private static void Hue_To_Rgb(double hue, double level, byte[] rgb, int at)
        {
            double h = hue / 60, x = 1 - Math.Abs(h % 2 - 1);
            double[] c;
            switch ((int)h)
            {
                case 0: c = new[] { 1, x, 0 }; break;
                case 1: c = new[] { x, 1, 0 }; break;
                case 2: c = new[] { 0, 1, x }; break;
                case 3: c = new[] { 0, x, 1 }; break;
                case 4: c = new[] { x, 0, 1 }; break;
                default: c = new[] { 1, 0, x }; break;
            }
            level = Math.Max(0, Math.Min(1, level));
            for (int k = 0; k < 3; k++)
                rgb[at + k] = (byte)Math.Round(c[k] * level * 255);
        }

        private static bool Handshake(NetworkStream stream)
        {
            var lines = new List<string>();
            var line = new StringBuilder();
            while (true)
            {
                int b = stream.ReadByte();
                if (b < 0)
                    return false;
                if (b == '\n')
                {
                    string text = line.ToString().TrimEnd('\r');
                    if (text.Length == 0)
                        break;
                    lines.Add(text);
                    line.Clear();
                }
                else
                    line.Append((char)b);
            }
            string key = null;
            foreach (string l in lines)
                if (l.StartsWith("Sec-WebSocket-Key:", StringComparison.OrdinalIgnoreCase))
                    key = l.Substring(18).Trim();
            string answer;
            // Beyond the path, only the presence of Sec-WebSocket-Key is checked; RFC 6455 also
            // has a server check the Upgrade, Connection and Sec-WebSocket-Version headers, which
            // this stub ignores.
            if (key == null || lines.Count == 0 || lines[0].Split(' ')[1] != "/ws/")
                answer = "HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\n\r\n";
            else
            {
                string accept;
                using (var sha = SHA1.Create())
                    accept = Convert.ToBase64String(sha.ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
                answer = "HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n";
            }
            byte[] bytes = Encoding.ASCII.GetBytes(answer);
            stream.Write(bytes, 0, bytes.Length);
            return key != null && answer.StartsWith("HTTP/1.1 101");
        }

        /// <summary>One whole message (continuation frames joined), unmasked.</summary>
        private static byte[] Read_Message(Stream stream, out int opcode)
        {
            var message = new MemoryStream();
            opcode = -1;
            while (true)
            {
                byte[] head = Read(stream, 2);
                // A ping or close frame that arrives between the fragments of a message replaces
                // the opcode here and has its payload joined into the message, whereas RFC 6455
                // lets control frames come mid-message and has them handled on their own.
                if (opcode < 0 || (head[0] & 0x0F) != 0)
                    opcode = head[0] & 0x0F;
                long length = head[1] & 0x7F;
                if (length == 126)
                    length = (Read(stream, 1)[0] << 8) | Read(stream, 1)[0];
                else if (length == 127)
                {
                    length = 0;
                    foreach (byte b in Read(stream, 8))
                        length = (length << 8) | b;
                }
                // Unmasked client frames are accepted here; RFC 6455 requires a server to close
                // the connection when a client frame has no mask.
                byte[] mask = (head[1] & 0x80) != 0 ? Read(stream, 4) : null;
                byte[] data = Read(stream, (int)length);
                for (int i = 0; mask != null && i < data.Length; i++)
                    data[i] ^= mask[i % 4];
                message.Write(data, 0, data.Length);
                if ((head[0] & 0x80) != 0)
                    return message.ToArray();
            }
        }

        private static byte[] Read(Stream stream, int count)
        {
            byte[] data = new byte[count];
            for (int got = 0, n; got < count; got += n)
                if ((n = stream.Read(data, got, count - got)) <= 0)
                    throw new EndOfStreamException();
            return data;
        }

        private static void Send_Frame(NetworkStream stream, int opcode, byte[] data)
        {
            var frame = new MemoryStream();
            frame.WriteByte((byte)(0x80 | opcode));
            if (data.Length < 126)
                frame.WriteByte((byte)data.Length);
            else if (data.Length < 65536)
            {
                frame.WriteByte(126);
                frame.WriteByte((byte)(data.Length >> 8));
                frame.WriteByte((byte)data.Length);
            }
            else
            {
                frame.WriteByte(127);
                for (int s = 56; s >= 0; s -= 8)
                    frame.WriteByte((byte)((long)data.Length >> s));
            }
            frame.Write(data, 0, data.Length);
            lock (stream)
                stream.Write(frame.ToArray(), 0, (int)frame.Length);
        }
    }
}
