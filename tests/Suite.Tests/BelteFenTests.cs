/*
 * Checks that BelteFen's music-mode WebSocketClientManager passes each long Set_Color message to
 * MessageReceived as one whole string. A Capture_Server with 300 LEDs is started on a port the
 * system picks, and the client is pointed at its /ws/ path. Start_Capture is sent before
 * Start_Cycle_Pattern because Capture_Server only starts its 50 ms cycle once a capture is on. Two
 * replies are then taken from a blocking queue, each with a 5 s limit.
 */
using System;
using System.Collections.Concurrent;
using BelteFen;
using GBT_Comm_Fun;
using MusicCapture;
using Xunit;

namespace Suite.Tests
{
    public class BelteFenTests
    {
        /// <summary>
        /// Both commands carry peak index 1 and threshold 0.7, but only Start_Capture stores them
        /// in the server session. The cycle therefore turns (1 + 1) * 10 = 20 degrees a message, at
        /// 0.7 of full brightness.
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
            using (var service = new Capture_Server(0, 300))
            using (var ws = new WebSocketClientManager(@"\SOFTWARE\GCC", "MUSIC_WEBSOCKET_PORT"))
            {
                service.Start();
                ws.ServerUrl = "ws://localhost:" + service.Port + "/ws/";
                var messages = new BlockingCollection<string>();
                ws.MessageReceived += (s, m) => messages.Add(m);

                Assert.True(ws.ConnectAsync().Result);
                Assert.True(ws.SendMessageAsync(Command(Capture_Lib_Cmd.Start_Capture)).Result);
                Assert.True(ws.SendMessageAsync(Command(Capture_Lib_Cmd.Start_Cycle_Pattern)).Result);

                for (int i = 0; i < 2; i++)
                {
                    Assert.True(messages.TryTake(out string message, 5000));
                    // 300 entries of 7 raw bytes each make the JSON far longer than 4096
                    // characters, so this shows the message was not cut at that size.
                    Assert.True(message.Length > 4096);
                    var reply = (Capture_Lib_Args)Json_Fun.From_Json_String(message, typeof(Capture_Lib_Args));
                    Assert.Equal(Capture_Lib_Cmd.Set_Color, reply.Cmd);
                    Assert.Equal(300, reply.RGB_RAW_Datas.Count);
                }
                ws.DisconnectAsync().Wait();
                Assert.False(ws.IsConnected);
            }
        }
    }
}
