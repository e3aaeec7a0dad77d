/*
 * Exchanges strings over local named pipes in both directions. Satrt_RPC_Server loops on
 * WIN32_PipeName: it creates a fresh single-instance server through Create_PipeServer for each
 * client, reads one string, hands it to RGB_Sync_Event subscribers and replies "OK".
 * Send_To_Pipe_Server is the client side: it serializes a Pipe_Message_Class to JSON, sends it to
 * the named server and returns the reply. Send_Pipe_Thread wraps it as a thread entry point aimed
 * at UWP_PipeName.
 */
using GBT_Comm_Fun;
using GCC_Main_COMM_Fun;
using System;

namespace TalnoRel
{
    public class RPC_Fun_Class
    {
        public static string WIN32_PipeName = "IXTELIO_RGB_Sync_WIN32";
        public static string UWP_PipeName = "IXTELIO_RGB_Sync_UWP";
        public event RGB_Sync_Event_Handler RGB_Sync_Event;
        /// <summary>
        /// Checked only between clients; WaitForConnection blocks, so clearing the flag takes
        /// effect only after the next client is served.
        /// </summary>
        public bool Run_Flag = true;
        public void Satrt_RPC_Server()
        {
            try
            {
                string Color_value = "";
                while (Run_Flag)
                {
                    var ps = Create_PipeServer(WIN32_PipeName);
                    if (ps != null)
                    {
                        if (!ps.IsConnected)
                        {
                            ps.WaitForConnection();
                        }
                        StreamString ss = new StreamString(ps);
                        Color_value = ss.ReadString();
                        // Subscribers run on this server thread before the reply is written, so
                        // the client's read waits until every handler returns.
                        RGB_Sync_Event?.Invoke(Color_value);
                        ss.WriteString("OK");
                        
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                    // Reached with null when creation failed; after the one-second wait above, the
                    // loop tries to create the pipe again.
                    ps?.Close();
                    ps?.Dispose();
                }

            }
            catch (Exception ec)
            {
                // Any exception inside the loop ends the server loop for good after it is logged.
                Log_Fun.Save_to_Log("Satrt_RPC_Server", ec.Message);
            }
        }

        #region
        private System.IO.Pipes.NamedPipeServerStream Create_PipeServer(string Pipe_Server_name)
        {
            System.IO.Pipes.NamedPipeServerStream pipe = null;
            try
            {
                System.IO.Pipes.PipeSecurity ps = new System.IO.Pipes.PipeSecurity();
                // Grants read and write to the Everyone group, so processes under other accounts
                // can connect.
                ps.AddAccessRule(new System.IO.Pipes.PipeAccessRule("Everyone", System.IO.Pipes.PipeAccessRights.ReadWrite, System.Security.AccessControl.AccessControlType.Allow));

                // One instance at most, message mode, 512-byte buffers; creating a second instance
                // while one is open throws, which lands in the catch and returns null.
                pipe = new System.IO.Pipes.NamedPipeServerStream(Pipe_Server_name, System.IO.Pipes.PipeDirection.InOut, 1, System.IO.Pipes.PipeTransmissionMode.Message, System.IO.Pipes.PipeOptions.None, 512, 512, ps);
            }
            catch (Exception ec)
            {
                Log_Fun.Save_to_Log("Create_PipeServer", ec.Message);
                pipe = null;
            }
            return pipe;
        }

        public static string Send_To_Pipe_Server(string Pipe_Server_name, Pipe_Message_Class Pipe_Message)
        {
            string Send_Json = "";
            string Read_Json = "";
            try
            {
                Send_Json = Json_Fun.Get_Json_String(Pipe_Message, typeof(Pipe_Message_Class));
                var pc = new System.IO.Pipes.NamedPipeClientStream(".", Pipe_Server_name, System.IO.Pipes.PipeDirection.InOut, System.IO.Pipes.PipeOptions.None, System.Security.Principal.TokenImpersonationLevel.Impersonation);
                // Waits up to 60,000 ms for the server; a timeout throws, is logged, and the
                // method returns an empty string.
                pc.Connect(60 * 1000);
                var ss = new StreamString(pc);
                if (pc.IsConnected)
                {
                    ss.WriteString(Send_Json);
                    Read_Json = ss.ReadString();
                }
                pc.Close();
            }
            catch (Exception ec)
            {
                Log_Fun.Save_to_Log("Create_PipeServer", ec.Message);
            }
            // Empty when serializing, connecting or the exchange failed; otherwise the server's
            // reply.
            return Read_Json;

        }

        public static void Send_Pipe_Thread(object Thread_Args)
        {
            Pipe_Message_Class Pipe_Message = (Pipe_Message_Class)Thread_Args;
            try
            {
                // The reply is discarded; failures are already logged inside Send_To_Pipe_Server.
                Send_To_Pipe_Server(UWP_PipeName, Pipe_Message);
            }
            catch (Exception ec)
            {
                Log_Fun.Save_to_Log("Send_Pipe_Thread", ec.Message);
            }
        }

        #endregion
    }
}
