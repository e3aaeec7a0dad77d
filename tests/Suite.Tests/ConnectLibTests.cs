/*
 * Tests the two TCP servers of ConnectLib over loopback. Network_TCP_LIB's TCP_Receive hands each
 * accepted client to the Network_Fun event, and its Tcp_Send returns the reply or null.
 * AsyncServer raises SocketReceived with the decoded text of a connection. Each server is started
 * on a background thread, and each client retries every 100 ms for up to five seconds until the
 * server listens.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ConnectLib;
using Xunit;

namespace Suite.Tests
{
    public class ConnectLibTests
    {
        /// <summary>
        /// Binds port 0 to learn a free port, then releases it at once so a server in the test can
        /// take it.
        /// </summary>
        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        [Fact]
        public void Listener_hands_the_client_to_its_handler_and_the_reply_comes_back()
        {
            int port = FreePort();
            var server = new Network_TCP_LIB();
            server.Network_Fun += (sender, sel) =>
            {
                // The event's sender is the connection's Network_Fun_Args, which carries the
                // accepted socket.
                var args = (Network_Fun_Args)sender;
                // The request bytes read here become the echo:ping reply, and the handler then
                // closes the socket.
                byte[] request = server.Get_Socket_Stream(args).ToArray();
                args.Client_Socket.Send(Encoding.ASCII.GetBytes("echo:" + Encoding.ASCII.GetString(request)));
                args.Client_Socket.Close();
            };
            new Thread(() => server.TCP_Receive(new Send_Data { Target_IP = IPAddress.Loopback, Target_Port = port })) { IsBackground = true }.Start();

            var client = new Network_TCP_LIB();
            Network_Fun_Args reply = null;
            // Tcp_Send returns null while nothing is listening yet, as the next test shows, so the
            // first non-null result is the server's answer.
            for (int i = 0; i < 50 && reply == null; i++)
            {
                Thread.Sleep(100);
                reply = client.Tcp_Send(new Send_Data { Target_IP = IPAddress.Loopback, Target_Port = port, Msg = Encoding.ASCII.GetBytes("ping") });
            }

            Assert.NotNull(reply);
            Assert.Equal("echo:ping", Encoding.ASCII.GetString(client.Get_Socket_Stream(reply).ToArray()));
        }

        [Fact]
        public void Send_to_a_closed_port_returns_null()
        {
            var client = new Network_TCP_LIB();
            // Nothing listens on a port FreePort has just released, so the failed send shows up as
            // null rather than as an exception.
            Assert.Null(client.Tcp_Send(new Send_Data { Target_IP = IPAddress.Loopback, Target_Port = FreePort(), Msg = new byte[] { 1 } }));
        }

        [Fact]
        public void Async_server_raises_the_text_and_replies_once()
        {
            int port = FreePort();
            var server = new AsyncServer(IPAddress.Loopback, port);
            string received = null;
            // The handler receives the connection's StateObject: sb holds the text read so far,
            // and Send writes the reply on that same connection.
            server.SocketReceived += (type, state) =>
            {
                received = state.sb.ToString();
                server.Send(state, Encoding.UTF8.GetBytes("ok"));
            };
            new Thread(() => server.Start()) { IsBackground = true }.Start();

            using (var client = new TcpClient())
            {
                // Connect throws SocketException until the server thread is listening; the loop
                // swallows it and tries again.
                for (int i = 0; i < 50 && !client.Connected; i++)
                {
                    Thread.Sleep(100);
                    try { client.Connect(IPAddress.Loopback, port); } catch (SocketException) { }
                }
                var stream = client.GetStream();
                // Each of the two CJK characters is three bytes in UTF-8, so the server must
                // decode UTF-8, not single bytes, to give this string back.
                byte[] text = Encoding.UTF8.GetBytes("溫度 42");
                stream.Write(text, 0, text.Length);
                var buffer = new byte[16];
                int n = stream.Read(buffer, 0, buffer.Length);
                Assert.Equal("ok", Encoding.UTF8.GetString(buffer, 0, n));
            }
            // The handler sets received before it sends ok, so the value is in place once the
            // client has read the reply.
            Assert.Equal("溫度 42", received);
        }

        [Fact]
        public void Async_server_decodes_a_character_split_between_two_reads()
        {
            int port = FreePort();
            var server = new AsyncServer(IPAddress.Loopback, port);
            var received = new BlockingCollection<string>();
            server.SocketReceived += (type, state) => received.Add(state.sb.ToString());
            new Thread(() => server.Start()) { IsBackground = true }.Start();

            // The BufferSize - 1 ASCII bytes place the first of the first character's three UTF-8
            // bytes last in a full buffer, so its other two bytes come only with the next read.
            string message = new string('a', StateObject.BufferSize - 1) + "溫度";
            using (var client = new TcpClient())
            {
                for (int i = 0; i < 50 && !client.Connected; i++)
                {
                    Thread.Sleep(100);
                    try { client.Connect(IPAddress.Loopback, port); } catch (SocketException) { }
                }
                byte[] text = Encoding.UTF8.GetBytes(message);
                client.GetStream().Write(text, 0, text.Length);
                // The first text raised must already be the whole message, neither cut before the
                // split character nor holding a replacement character.
                Assert.True(received.TryTake(out string got, 5000));
                Assert.Equal(message, got);
            }
        }

        [Fact]
        public void Async_server_closes_a_connection_that_no_handler_takes()
        {
            int port = FreePort();
            new Thread(() => new AsyncServer(IPAddress.Loopback, port).Start()) { IsBackground = true }.Start();
            using (var client = new TcpClient())
            {
                for (int i = 0; i < 50 && !client.Connected; i++)
                {
                    Thread.Sleep(100);
                    try { client.Connect(IPAddress.Loopback, port); } catch (SocketException) { }
                }
                var stream = client.GetStream();
                // Read returns 0 only when the server closes the connection; an open connection
                // would hit the timeout and throw.
                stream.ReadTimeout = 5000;
                stream.Write(new byte[] { 1 }, 0, 1);
                Assert.Equal(0, stream.Read(new byte[16], 0, 16));
            }
        }
    }
}
