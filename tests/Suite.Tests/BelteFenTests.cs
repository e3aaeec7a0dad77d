/*
 * Drives the WebSocket client against a live Capture_Server, and against a bare TCP listener that
 * performs the handshake by hand. The first test checks that two Set_Color replies longer than
 * 4096 characters each arrive as complete JSON. The second checks that both DisconnectAsync and
 * disposing make the client send its close frame while it is still waiting for data.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using BelteFen;
using GBT_Comm_Fun;
using MusicCapture;
using Xunit;

namespace Suite.Tests
{
    public class BelteFenTests
    {
        /// <summary>
        /// Builds the JSON string the server reads: a Capture_Lib_Args holding the command and two
        /// fixed CAP_RAW_Data values.
        /// </summary>
        private static string Command(Capture_Lib_Cmd cmd)
        {
            var args = new Capture_Lib_Args { Cmd = cmd };
            args.CAP_RAW_Data.Sel_Peaks_Index = 1;
            args.CAP_RAW_Data.peakThreshold = 0.7;
            return Json_Fun.Get_Json_String(args, typeof(Capture_Lib_Args));
        }

        [Fact]
        public void Music_mode_client_gets_each_long_Set_Color_message_whole()
        {
            // Port 0 lets the server choose a free port, which is read back through service.Port;
            // 300 is the LED count, and each reply's RGB_RAW_Datas must match it.
            using (var service = new Capture_Server(0, 300))
            using (var ws = new WebSocketClientManager(@"\SOFTWARE\GCC", "MUSIC_WEBSOCKET_PORT"))
            {
                service.Start();
                ws.ServerUrl = "ws://localhost:" + service.Port + "/ws/";
                var messages = new BlockingCollection<string>();
                ws.MessageReceived += (s, m) => messages.Add(m);

                Assert.True(ws.ConnectAsync().Result);
                // Capture is started first, then the cycle pattern; the loop below waits for the
                // cycle pattern's Set_Color replies.
                Assert.True(ws.SendMessageAsync(Command(Capture_Lib_Cmd.Start_Capture)).Result);
                Assert.True(ws.SendMessageAsync(Command(Capture_Lib_Cmd.Start_Cycle_Pattern)).Result);

                for (int i = 0; i < 2; i++)
                {
                    Assert.True(messages.TryTake(out string message, 5000));
                    // The reply is over 4096 characters and still parses as one Capture_Lib_Args
                    // with 300 colours, so it was not cut into pieces.
                    Assert.True(message.Length > 4096);
                    var reply = (Capture_Lib_Args)Json_Fun.From_Json_String(message, typeof(Capture_Lib_Args));
                    Assert.Equal(Capture_Lib_Cmd.Set_Color, reply.Cmd);
                    Assert.Equal(300, reply.RGB_RAW_Datas.Count);
                }
                ws.DisconnectAsync().Wait();
                Assert.False(ws.IsConnected);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Disconnect_or_dispose_sends_the_close_frame_while_the_receive_loop_waits(bool dispose)
        {
            // Port 0 gives a free loopback port, which is read back from LocalEndpoint to build
            // the client URL.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                // A bare server: the handshake, then the first byte the client sends, answered by a close frame.
                Task<int> first = Task.Run(() =>
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        NetworkStream stream = client.GetStream();
                        // With this timeout a client that never sends makes the read throw after 5
                        // seconds, and first.Wait then fails the test instead of hanging.
                        stream.ReadTimeout = 5000;
                        var reader = new StreamReader(stream);
                        string key = null;
                        for (string line; (line = reader.ReadLine()) != ""; )
                            if (line.StartsWith("Sec-WebSocket-Key:")) key = line.Substring(18).Trim();
                        // This is the WebSocket accept value: the SHA-1 of the client's key joined
                        // with the protocol's fixed GUID, in Base64.
                        string accept = Convert.ToBase64String(SHA1.Create().ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
                        byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
                        stream.Write(answer, 0, answer.Length);
                        // Only the first byte is read: 0x88 marks a close frame with its final bit
                        // set, which is what the test asserts.
                        int b = stream.ReadByte();
                        stream.Write(new byte[] { 0x88, 0 }, 0, 2);
                        return b;
                    }
                });
                using (var ws = new WebSocketClientManager(@"\SOFTWARE\GCC", "MUSIC_WEBSOCKET_PORT"))
                {
                    ws.ServerUrl = "ws://localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/ws/";
                    Task<bool> connected = ws.ConnectAsync();
                    Assert.True(connected.Wait(5000) && connected.Result);
                    // When dispose is true, the end of the using block alone must send the close
                    // frame.
                    if (!dispose)
                        Assert.True(ws.DisconnectAsync().Wait(5000));
                }
                Assert.True(first.Wait(5000));
                Assert.Equal(0x88, first.Result);
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
