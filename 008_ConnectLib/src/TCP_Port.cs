using System;
using System.Linq;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;

namespace ConnectLib
{
    // State object for reading client data asynchronously
    public class StateObject
    {
        // Client  socket.
        public Socket WorkSocket = null;
        // Size of receive buffer.
        public const int BufferSize = 1024;
        // Receive buffer.
        public byte[] Buffer = new byte[BufferSize];
        // Received data string.
        public StringBuilder sb = new StringBuilder();
    }
    /// <summary>
    /// ConnectType is always passed as 0 by AsyncServer; stateObj carries the accepted socket so a
    /// handler can reply through Send before it returns, after which the socket is closed.
    /// </summary>
    public delegate void SocketReceive(int ConnectType, StateObject stateObj);
    public class AsyncServer
    {
        public event SocketReceive SocketReceived;
        /// <summary>
        /// Bound in both constructors; the listen backlog is set later, in Start.
        /// </summary>
        private readonly Socket Server = null;
        // Thread signal.
        private readonly ManualResetEvent allDone =
            new ManualResetEvent(false);

        /// <summary>
        /// Create a Async Server Object
        /// </summary>
        public AsyncServer()
        {
            // 取得本機名稱
            string hostName = Dns.GetHostName();
            // 依本機名稱取得 IPHostEntry 類別實體
            IPHostEntry ipHostEntries = Dns.GetHostEntry(hostName);
            // 取得第一個 IPv4 位址。
            // AddressFamily.InterNetwork = IPv4
            IPAddress ip = ipHostEntries.AddressList.FirstOrDefault(addr => addr.AddressFamily == AddressFamily.InterNetwork);
            Console.WriteLine(ip);
            // 透過 IP、通訊阜號(Port Number)，建立 IPEndPoint 類別實體
            IPEndPoint localEndpoint = new IPEndPoint(ip, 19770);
            // 透過 AddressFamily、Tcp Protocol、Streaming，建立 Socket 實體
            Server = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // If the host has no IPv4 address, ip is null and building the endpoint throws, so
            // this constructor needs at least one IPv4 address.
            Server.Bind(localEndpoint);
        }
        public AsyncServer(IPAddress addr, int port)
        {
            // 透過 IP、通訊阜號(Port Number)，建立 IPEndPoint 類別實體
            IPEndPoint localEndpoint = new IPEndPoint(addr, port);
            // 透過 AddressFamily、Tcp Protocol、Streaming，建立 Socket 實體
            Server = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            Server.Bind(localEndpoint);
        }

        /// <summary>
        /// Start Async Server
        /// </summary>
        /// <param name="ConnectionNumber"></param>
        public void Start(int ConnectionNumber = 100)
        {
            // Server is readonly and always assigned by a constructor, so this check only guards a
            // failed construction path.
            if(Server == null) return;
            // 開始監聽接收 Client 端，最大等待連線數量為 100
            Server.Listen(ConnectionNumber);
            try
            {
                // Blocks the calling thread forever; the loop ends only when BeginAccept or
                // WaitOne throws, for example after the socket is closed.
                while (true) 
                {
                    // Set the event to nonsignaled state.
                    allDone.Reset();

                    // Start an asynchronous socket to listen for connections.
                    Server.BeginAccept(
                        new AsyncCallback(AcceptCallback),
                        Server);

                    // Wait until a connection is made before continuing.
                    allDone.WaitOne();
                }
            }
            catch(Exception e)
            {
                Console.WriteLine(e.Message);
            }
            Console.WriteLine("Close server socket!!");
        }
        /// <summary>
        /// Setting allDone first lets Start post the next BeginAccept while this connection is
        /// still being read on a pool thread.
        /// </summary>
        private void AcceptCallback(IAsyncResult ar)
        {
            // Signal the main thread to continue.
            allDone.Set();
            Socket listener = (Socket)ar.AsyncState;
            // EndAccept is not inside the try, so an exception here escapes the callback.
            Socket handler = listener.EndAccept(ar);

            // Create the state object.
            int i = 0;
            StateObject state = new StateObject
            {
                WorkSocket = handler
            };
            try
            {
                NetworkStream stream = new NetworkStream(handler);

                if(stream.CanRead)
                {
                    // Reads until DataAvailable is false, so a message that arrives in pieces with
                    // a gap between them is cut short. The decoder keeps a UTF-8 character split
                    // across two 1024-byte reads whole.
                    Decoder decoder = Encoding.UTF8.GetDecoder();
                    do
                    {
                        // while 直到傳完資料
                        i = stream.Read(state.Buffer, 0, StateObject.BufferSize);
                        char[] chars = new char[decoder.GetCharCount(state.Buffer, 0, i)];
                        decoder.GetChars(state.Buffer, 0, i, chars, 0);
                        state.sb.Append(chars); // 解析讀取來得資訊
                    } while (stream.DataAvailable);
                }
                // 資料接收完成事件
                SocketReceived?.Invoke(0, state);
            }
            catch(Exception ex)
            {
                Console.Write(ex.Message);
            }
            finally
            {
                handler.Close();
            }
        }

        // 定義傳送消息方法
        public void Send(StateObject state, byte[] data)
        {
            // The socket is closed right after one Send, so each accepted connection gets at most
            // one reply.
            if(state.WorkSocket == null) return;
            state.WorkSocket.Send(data);
            state.WorkSocket.Close();
        }
    }
}
