using System.IO.Pipes;

namespace GCC_Main_COMM_Fun
{
    public class Pipe_Fun_Class
    {
        /// <summary>Opens the named pipe and returns once a client has connected.</summary>
        public void Create_PipeServer(string Pipe_Name)
        {
            using (NamedPipeServerStream Pipe_Server = new NamedPipeServerStream(Pipe_Name, PipeDirection.InOut, 1))
            {
                Pipe_Server.WaitForConnection();
            }
        }
    }
}
