using System;
using System.IO;
using System.Net;

namespace HTTP_LIB
{
    /// <summary>Downloads of the update files and version lists over HTTP(S).</summary>
    public static class HTTP_DL_LIB
    {
        /// <summary>Downloads url into file; gives the number of bytes written, 0 when it fails.</summary>
        public static long Get_File_By_HTTP_Request_2(string url, string file)
        {
            try
            {
                HttpWebRequest Request = (HttpWebRequest)WebRequest.Create(url);
                using (WebResponse Response = Request.GetResponse())
                using (Stream Source = Response.GetResponseStream())
                using (FileStream Target = File.Create(file))
                {
                    Source.CopyTo(Target);
                    return Target.Length;
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Asks for the headers of url only: size is its length, header the response headers;
        /// 0 and "" when there is no answer or the file is missing.
        /// </summary>
        public static void Get_File_Header_VIA_HTTP(string url, out int size, out string header)
        {
            size = 0;
            header = "";
            try
            {
                HttpWebRequest Request = (HttpWebRequest)WebRequest.Create(url);
                Request.Method = "HEAD";
                using (HttpWebResponse Response = (HttpWebResponse)Request.GetResponse())
                {
                    size = (int)Math.Max(Response.ContentLength, 0);
                    header = Response.Headers.ToString();
                }
            }
            catch (Exception)
            {
                size = 0;
                header = "";
            }
        }
    }
}
