/*
 * Defines a two-value selector: TCP_Fun is 0 and UDP_Fun is 1.
 */
using System.IO.Compression;
using System.Net.Sockets;
using System.Net.NetworkInformation;

namespace ConnectLib
{
    public enum Fun_Sel
    {
        TCP_Fun,
        UDP_Fun,
    };
}
