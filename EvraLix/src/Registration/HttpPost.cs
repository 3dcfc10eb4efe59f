using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace EvraLix.Registration
{
    /// <summary>
    /// Sends form fields to a web address as an url-encoded POST. An HTTP error or a missing
    /// connection throws.
    /// </summary>
    class HttpPost
    {
        private readonly string _url;

        public HttpPost(string url)
        {
            _url = url;
        }

        public void doPost(PostParamCollection postParamCollection)
        {
            string body = string.Join("&", postParamCollection.Select(p =>
                Uri.EscapeDataString(p.Paramter) + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));
            byte[] bodyBytes = Encoding.UTF8.GetBytes(body);

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = bodyBytes.Length;
            using (Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(bodyBytes, 0, bodyBytes.Length);
            }
            // GetResponse throws a WebException for an error status.
            using (request.GetResponse())
            {
            }
        }
    }
}
