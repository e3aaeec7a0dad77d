/*
 * Holds plain data types for socket exchanges and adapter addresses, and scans the local network
 * adapters. Scan_Local_Host_IP visits every interface that is up and gathers its IPv4 unicast and
 * gateway addresses. It keeps only adapters that have at least one IPv4 gateway. A failure on one
 * interface makes the result false, but the scan goes on.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;

namespace ConnectLib
{
    /*_2k channel send parameter */
    public class Network_Fun_Args
    {
        /// <summary>
        /// Receive_Length is the chunk size Get_Socket_Stream asks for on each read; both builders
        /// in Network_TCP_LIB set it to Buffer_Size.
        /// </summary>
        public Socket Client_Socket;
        public byte[] Receive_Buf;
        public int Receive_Length;
    };

    public class Str_Local_IP_array
    {
        public string NIC_DESP;
        public List<IPAddress> IP;
        public List<IPAddress> GetWAY;
    };

    public class Send_Data
    {
        /// <summary>
        /// TCP_Receive binds to this address and port locally, while Tcp_Send connects to them as
        /// the remote end.
        /// </summary>
        public IPAddress Target_IP;
        public int Target_Port;
        public byte[] Msg;
    };

    public class Send_Message
    {

    };

    /// <summary>
    /// control class
    /// </summary>
    public class Network_Comm_Fun
    {
        public static string MulticastremoteAddress = "224.168.100.1";
        public static bool Scan_Local_Host_IP(out List<Str_Local_IP_array> NIC_Array)
        {
            bool return_val = true;

            // Assigned first, so the out list is always set, and it is empty when no interface
            // qualifies.
            NIC_Array = new List<Str_Local_IP_array>();

            NetworkInterface[] NetworkInterface_Array = NetworkInterface.GetAllNetworkInterfaces();

            foreach (NetworkInterface Interface_tmp in NetworkInterface_Array)
            {
                try
                {
                    if (Interface_tmp.OperationalStatus == OperationalStatus.Up)
                    {
                        Str_Local_IP_array IP_tmp = new Str_Local_IP_array()
                        {
                            NIC_DESP = Interface_tmp.Description,
                            IP = new List<IPAddress>(),
                            GetWAY = new List<IPAddress>()
                        };


                        foreach (UnicastIPAddressInformation Address in Interface_tmp.GetIPProperties().UnicastAddresses)
                        {
                            if (Address.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                            {
                                IP_tmp.IP.Add(Address.Address);
                            }
                        }

                        foreach (GatewayIPAddressInformation g in Interface_tmp.GetIPProperties().GatewayAddresses)
                        {
                            if (g.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                                IP_tmp.GetWAY.Add(g.Address);
                        }

                        // An adapter that has IPv4 addresses but no IPv4 gateway is left out.
                        if (IP_tmp.GetWAY.Count != 0)
                        {
                            NIC_Array.Add(IP_tmp);
                        }

                    }
                }
                catch (Exception)
                {
                    // The loop continues, so interfaces read before and after the failure stay in
                    // NIC_Array.
                    return_val = false;
                }
            }

            return return_val;
        }
    }
}
