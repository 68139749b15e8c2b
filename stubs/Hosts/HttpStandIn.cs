// Stand-in of the activation/update server and of the web pages the program loads. The program
// reaches it through its own proxy setting (Settings.Now.proxy), so every request arrives here
// whatever host it names. Activation is always refused; the update check is answered from the
// version this stand-in is started with; GET requests are served from a folder. Each request is
// logged.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace Hosts
{
    public class HttpStandIn
    {
        public const string UPDATE_FILE = "Companions_update.exe";

        private readonly string fFolder;
        private readonly string fVersion;
        private readonly string fInfoUrl;
        private TcpListener fListener;

        /// <summary>Every request as "METHOD URL [form data]".</summary>
        public readonly List<string> Requests = new List<string>();

        /// <param name="aVersion">the newest version as "version+build"</param>
        /// <param name="aInfoUrl">when set, a current version gets INFO with this page</param>
        public HttpStandIn(string aFolder, string aVersion, string aInfoUrl)
        {
            fFolder = aFolder;
            fVersion = aVersion;
            fInfoUrl = aInfoUrl;
        }

        public int Port
        {
            get { return ((IPEndPoint)fListener.LocalEndpoint).Port; }
        }

        /// <param name="aPort">0 takes a free port</param>
        public void Start(int aPort)
        {
            fListener = new TcpListener(IPAddress.Loopback, aPort);
            fListener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            fListener.Stop();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = fListener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
        }

        private void Serve(TcpClient aClient)
        {
            using (aClient)
            using (NetworkStream stream = aClient.GetStream())
            {
                string[] request = ReadLine(stream).Split(' ');
                Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                string line;
                while ((line = ReadLine(stream)).Length > 0)
                {
                    int colon = line.IndexOf(':');
                    if (colon > 0) headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
                string length;
                byte[] body = new byte[headers.TryGetValue("Content-Length", out length) ? int.Parse(length) : 0];
                for (int read = 0; read < body.Length;) read += stream.Read(body, read, body.Length - read);

                string target = request.Length > 1 ? request[1] : "/";
                string host;
                headers.TryGetValue("Host", out host);
                Uri url = target.StartsWith("/") ? new Uri("http://" + host + target) : new Uri(target);
                string form = Encoding.UTF8.GetString(body);
                lock (Requests) Requests.Add(request[0] + " " + url.AbsoluteUri + (form.Length > 0 ? " " + form : ""));
                Console.WriteLine(DateTime.Now.ToString("HH:mm:ss ") + request[0] + " " + url.AbsoluteUri + (form.Length > 0 ? " " + form : ""));

                if (request[0] == "POST") Answer(stream, 200, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(Post(HttpUtility.ParseQueryString(form), url.Authority)));
                else
                {
                    string file = Path.Combine(fFolder, HttpUtility.UrlDecode(url.AbsolutePath).TrimStart('/'));
                    if (File.Exists(file)) Answer(stream, 200, ContentType(file), File.ReadAllBytes(file));
                    else Answer(stream, 404, "text/plain", Encoding.UTF8.GetBytes("Not found"));
                }
            }
        }

        private string Post(NameValueCollection aForm, string aHost)
        {
            if (aForm["action[py-activate]"] != null)
                return "ERROR\nlicence Licenční číslo " + aForm["prodnum"] + " nebylo přijato.<br />Tento server aktivaci vždy odmítá.";
            if (aForm["action[py-update]"] != null)
            {
                Version posted;
                if (!Version.TryParse(aForm["version"] ?? "", out posted)) return "ERROR\nNeznámá verze programu.";
                if (new Version(fVersion.Split('+')[0]) > posted) return "DOWNLOAD " + fVersion + "\nhttp://" + aHost + "/" + UPDATE_FILE;
                if (fInfoUrl != null) return "INFO\n" + fInfoUrl;
                return "OK\n";
            }
            return "ERROR\nNeznámý požadavek.";
        }

        private static string ContentType(string aFile)
        {
            switch (Path.GetExtension(aFile).ToLowerInvariant())
            {
                case ".htm":
                case ".html": return "text/html; charset=utf-8";
                case ".jpg":
                case ".jpeg": return "image/jpeg";
                case ".png": return "image/png";
                case ".gif": return "image/gif";
                case ".bmp": return "image/bmp";
                default: return "application/octet-stream";
            }
        }

        private static void Answer(Stream aStream, int aStatus, string aType, byte[] aBody)
        {
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + aStatus + (aStatus == 200 ? " OK" : " Not Found") + "\r\nContent-Type: " + aType + "\r\nContent-Length: " + aBody.Length + "\r\nConnection: close\r\n\r\n");
            aStream.Write(head, 0, head.Length);
            aStream.Write(aBody, 0, aBody.Length);
        }

        private static string ReadLine(Stream aStream)
        {
            StringBuilder sb = new StringBuilder();
            int b;
            while ((b = aStream.ReadByte()) != -1 && b != '\n')
                if (b != '\r') sb.Append((char)b);
            return sb.ToString();
        }
    }
}
