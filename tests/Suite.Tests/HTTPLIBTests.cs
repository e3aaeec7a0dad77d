/*
 * Exercises the HTTP_DL_LIB download and header calls against a small HttpListener server in the
 * same process, so no outside network is needed. Local_Http_Server finds a free loopback port and
 * starts a background thread that answers each request from its Files dictionary. The tests fill
 * that dictionary and then call the library with the server's Address followed by a path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using HTTP_LIB;
using Xunit;

namespace Suite.Tests
{
    // A web server on 127.0.0.1 that serves the files it is given (404 for others), for GET and HEAD.
    internal sealed class Local_Http_Server : IDisposable
    {
        private readonly HttpListener Listener = new HttpListener();
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public readonly string Address;

        public Local_Http_Server()
        {
            // Binding to port 0 lets the system choose a free port. The probe is stopped again so
            // that HttpListener can register the same port.
            TcpListener Probe = new TcpListener(IPAddress.Loopback, 0);
            Probe.Start();
            Address = "http://127.0.0.1:" + ((IPEndPoint)Probe.LocalEndpoint).Port + "/";
            Probe.Stop();
            Listener.Prefixes.Add(Address);
            Listener.Start();
            // Runs as a background thread so the test process can exit while the thread is still
            // blocked in GetContext.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Add(string Path, string Text) { Files[Path] = Encoding.ASCII.GetBytes(Text); }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    // Blocks until a request arrives. Dispose closes the listener, which makes
                    // this call throw, and the empty catch then ends the loop.
                    HttpListenerContext Context = Listener.GetContext();
                    byte[] Body;
                    // The lookup uses the dictionary's default case-sensitive comparer, so a
                    // request for VER3.ini does not match Ver2.ini and gets a 404.
                    if (Files.TryGetValue(Context.Request.Url.AbsolutePath, out Body))
                    {
                        // Content-Length is set for HEAD requests too, so a header request reports
                        // the size even though no body is sent.
                        Context.Response.ContentLength64 = Body.Length;
                        if (Context.Request.HttpMethod != "HEAD")
                            Context.Response.OutputStream.Write(Body, 0, Body.Length);
                    }
                    else
                        Context.Response.StatusCode = 404;
                    Context.Response.Close();
                }
            }
            catch (Exception) { }
        }

        public void Dispose() { Listener.Close(); }
    }

    public class HTTPLIBTests
    {
        [Fact]
        public void Download_writes_the_file_and_gives_its_length()
        {
            string File_Path = Path.GetTempFileName();
            using (Local_Http_Server Server = new Local_Http_Server())
            {
                Server.Add("/BIOS/Ver2.ini", "[B450]\r\nBIOSVer0=F62\r\n");
                // 22 is the ASCII byte count: 6 for [B450], 2 for CRLF, 12 for BIOSVer0=F62 and 2
                // for the final CRLF.
                Assert.Equal(22, HTTP_DL_LIB.Get_File_By_HTTP_Request_2(Server.Address + "BIOS/Ver2.ini", File_Path));
                Assert.Equal("[B450]\r\nBIOSVer0=F62\r\n", File.ReadAllText(File_Path));
                // A 404 from the server makes the download return a length of 0.
                Assert.Equal(0, HTTP_DL_LIB.Get_File_By_HTTP_Request_2(Server.Address + "BIOS/VER3.ini", File_Path));
            }
            File.Delete(File_Path);
        }

        [Fact]
        public void Header_gives_the_size_and_nothing_for_a_missing_file()
        {
            using (Local_Http_Server Server = new Local_Http_Server())
            {
                Server.Files["/GCC/LIB/LIB_1.0.0.1.exe"] = new byte[5000];
                HTTP_DL_LIB.Get_File_Header_VIA_HTTP(Server.Address + "GCC/LIB/LIB_1.0.0.1.exe", out int Size, out string Header);
                Assert.Equal(5000, Size);
                Assert.Contains("Content-Length", Header);
                // For a missing file the call sets Size to 0 and Header to an empty string instead
                // of throwing.
                HTTP_DL_LIB.Get_File_Header_VIA_HTTP(Server.Address + "GCC/LIB/LIB_1.0.0.2.exe", out Size, out Header);
                Assert.Equal(0, Size);
                Assert.Equal("", Header);
            }
        }
    }
}
