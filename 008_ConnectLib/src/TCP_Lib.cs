/*
 * Offers blocking TCP helpers. TCP_Receive listens on the given address and port and hands each
 * accepted client to Network_Fun subscribers inside a Network_Fun_Args. Tcp_Send connects, sends
 * Msg and returns the open socket in the same args type. Get_Socket_Stream then drains either kind
 * of socket into a byte list. Failures are printed or ignored rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;

namespace ConnectLib
{
    /// <summary>
    /// TCP_Receive always passes 0 for But_Sel.
    /// </summary>
    public delegate void Network_delegate(object Sender, int But_Sel);
    public class Network_TCP_LIB
    {
        public event Network_delegate Network_Fun;

        /// <summary>
        /// One MiB; it sets both socket buffer sizes and the per-read length stored in
        /// Receive_Length.
        /// </summary>
        public int Buffer_Size = 1048576; // 2^20

        public void TCP_Receive(Send_Data SendMessage)
        {
            try
            {
                byte[] bufferReceive = new byte[Buffer_Size];

                Socket Socket_Receive;
                Socket receiveClient;

                EndPoint epSender = new IPEndPoint(IPAddress.Any, 0);

                IPAddress SenderIPAdress = SendMessage.Target_IP;
                EndPoint epLocal = new IPEndPoint(SenderIPAdress, SendMessage.Target_Port);

                Socket_Receive = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // ReuseAddress lets Bind succeed on an address still held by an earlier socket.
                Socket_Receive.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);

                Socket_Receive.Bind(epLocal);
                Socket_Receive.Listen(100);

                // Only an exception leaves this loop, so otherwise the call blocks its thread for
                // good.
                while (true)
                {
                    // Subscribers run on this thread, so the next client is not accepted until
                    // they return.
                    receiveClient = Socket_Receive.Accept();
                    
                    receiveClient.ReceiveBufferSize = Buffer_Size;
                    receiveClient.SendBufferSize = Buffer_Size;
                    
                    if (Network_Fun != null)
                    {
                        Network_Fun_Args Network_Args = new Network_Fun_Args()
                        {
                            Client_Socket = receiveClient,
                            Receive_Buf = new byte[Buffer_Size],
                            Receive_Length = Buffer_Size
                        };
                        // The sender argument is a Network_Fun_Args; handlers must cast it and
                        // take over the client socket; with no subscriber it is closed.
                        Network_Fun(Network_Args, 0);
                    }
                    else
                    {
                        receiveClient.Close();
                    }
                }
            }
            catch (Exception e)
            {
                Console.Write(e.ToString());
            }
        }

        /// <summary>
        /// Realtime Mode
        /// </summary>
        /// <param name="Recevice_Args"></param>
        public List<byte> Get_Socket_Stream(Network_Fun_Args Recevice_Args)
        {
            int totalByte=0;
            List<byte> myDevice_Data = new List<byte>();
            try
            {
                NetworkStream ns = new NetworkStream(Recevice_Args.Client_Socket);
                if (ns.CanRead)
                {
                    do
                    {
                        byte[] buffer = new byte[Recevice_Args.Receive_Length];
                        // Read blocks until some bytes arrive and returns 0 once the peer has
                        // closed.
                        int readByte = ns.Read(buffer, 0, Recevice_Args.Receive_Length);
                        totalByte += readByte;
                        // Only the bytes actually read are kept, so a 300-byte read adds 300
                        // items, not Receive_Length.
                        byte[] tmp1 = new byte[readByte];
                        Array.Copy(buffer, tmp1, readByte);
                        myDevice_Data.AddRange(tmp1);
                    } while (ns.DataAvailable); //DataAvailable属性指示是否有可用于读取的数据，如果有可以读取的数据，则为True；否则为False[3] 。
                }
                // The stream was made without socket ownership, so closing it leaves Client_Socket
                // open.
                ns.Close();
            }
            catch (Exception)
            {
            }
            // Any error is swallowed, so the caller gets whatever was read before it, possibly
            // nothing.
            return myDevice_Data;
        }

        public Network_Fun_Args Tcp_Send(Send_Data SendMessage)
        {
            try
            {
                Network_Fun_Args Network_Args = new Network_Fun_Args();
                byte[] bufferReceive = new byte[Buffer_Size];

                Socket Socket_Receive = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp)
                {
                    ReceiveBufferSize = Buffer_Size,
                    SendBufferSize = Buffer_Size
                };

                Socket_Receive.Connect(SendMessage.Target_IP, SendMessage.Target_Port);
                Socket_Receive.Send(SendMessage.Msg);

                // The socket stays connected so the caller can read a reply with
                // Get_Socket_Stream, and the caller must close it.
                Network_Args.Client_Socket = Socket_Receive;
                Network_Args.Receive_Buf = new byte[Buffer_Size];
                Network_Args.Receive_Length = Buffer_Size;

                return(Network_Args);
            }
            catch (Exception e)
            {
                Console.Write(e.ToString());
                // Null signals any failure, including a refused connection.
                return (null);
            }
        }
    }
}
