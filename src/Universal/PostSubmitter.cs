/*
 * Encodes PostItems as a URL-encoded string and sends it either appended to Url (Get, the default)
 * or as a form body (Post). The response body is returned decoded as UTF-8. Set Url, Type, Proxy
 * and PostItems before calling Post; postParams then keeps the string that was sent.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace Universal
{
    /// <summary>
    /// Sends form parameters to a URL and returns the response text.
    /// </summary>
    public class PostSubmitter
    {
        public enum PostTypeEnum
        {
            Get,
            Post
        }

        public string Url;
        public IWebProxy Proxy;
        public PostTypeEnum Type = PostTypeEnum.Get;
        public NameValueCollection PostItems = new NameValueCollection();

        /// <summary>
        /// The parameters of the last request, URL-encoded.
        /// </summary>
        public string postParams;

        /// <summary>
        /// The parameters URL-encoded as "name=value&amp;name=value".
        /// </summary>
        public string getPostParams()
        {
            StringBuilder sb = new StringBuilder();
            // For a key added more than once, the indexer returns the values joined by commas. For
            // example, a=1 and a=2 become "a=1%2c2".
            foreach (string key in PostItems.AllKeys)
            {
                if (sb.Length > 0) sb.Append('&');
                sb.Append(HttpUtility.UrlEncode(key)).Append('=').Append(HttpUtility.UrlEncode(PostItems[key]));
            }
            return sb.ToString();
        }

        public string Post()
        {
            postParams = getPostParams();
            HttpWebRequest request;
            if (Type == PostTypeEnum.Post)
            {
                request = (HttpWebRequest)WebRequest.Create(Url);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                byte[] data = Encoding.UTF8.GetBytes(postParams);
                request.Proxy = Proxy;
                // The length is the UTF-8 byte count, not the character count, and it must be set
                // before GetRequestStream is called.
                request.ContentLength = data.Length;
                using (Stream s = request.GetRequestStream()) s.Write(data, 0, data.Length);
            }
            else
            {
                request = (HttpWebRequest)WebRequest.Create(Url + (Url.IndexOf('?') == -1 ? "?" : "&") + postParams);
                request.Proxy = Proxy;
            }
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return reader.ReadToEnd();
        }
    }
}
