/*
 * Frames single strings on a stream. WriteString sends a two-byte big-endian byte count, then the
 * UTF-16 bytes, and flushes. ReadString reads that header and loops until the whole body has
 * arrived.
 */
using System.IO;
using System.Text;

namespace TalnoRel
{
    /// <summary>
    /// One string a message over a pipe: two bytes of length (high byte first), then the UTF-16 text.
    /// </summary>
    public class StreamString
    {
        private Stream ioStream;
        private UnicodeEncoding streamEncoding = new UnicodeEncoding();

        public StreamString(Stream ioStream)
        {
            this.ioStream = ioStream;
        }

        public string ReadString()
        {
            int high = ioStream.ReadByte();
            int low = ioStream.ReadByte();
            if (low < 0)
                throw new EndOfStreamException();
            // For example, header bytes 0x01 and 0x02 give 1*256+2 = 258 bytes, which is 129
            // UTF-16 code units.
            byte[] inBuffer = new byte[high * 256 + low];
            int read = 0;
            while (read < inBuffer.Length)
            {
                // Read may return fewer bytes than asked for, so the loop keeps going; a zero
                // return means the stream ended mid-message.
                int n = ioStream.Read(inBuffer, read, inBuffer.Length - read);
                if (n == 0)
                    throw new EndOfStreamException();
                read += n;
            }
            return streamEncoding.GetString(inBuffer);
        }

        public void WriteString(string outString)
        {
            byte[] outBuffer = streamEncoding.GetBytes(outString);
            // The count is written high byte first and then low byte, the order ReadString
            // rebuilds it in.
            ioStream.WriteByte((byte)(outBuffer.Length / 256));
            ioStream.WriteByte((byte)(outBuffer.Length & 255));
            ioStream.Write(outBuffer, 0, outBuffer.Length);
            ioStream.Flush();
        }
    }
}
