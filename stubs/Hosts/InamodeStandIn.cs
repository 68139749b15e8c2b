// Stand-in of the Inamode dialogue server: a TCP server on this machine that prints every
// message it receives, answers each asr_nbest with an utterance_start built from the user's text
// and then an utterance_done, and sends the photo change requests typed on its console
// (next, previous, jump NAME). Messages are one a line:
// <message sender=".." receiver=".." counter=".." type="..">payload</message>
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace Hosts
{
    public class InamodeStandIn
    {
        private readonly TextWriter fLog;
        private TcpListener fListener;
        private StreamWriter fWriter;
        private int fCounter;

        public InamodeStandIn(TextWriter aLog)
        {
            fLog = aLog;
        }

        public int Port
        {
            get { return ((IPEndPoint)fListener.LocalEndpoint).Port; }
        }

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

        /// <summary>
        /// "next", "previous" or "jump NAME" sent as eca_photo_change_request.
        /// </summary>
        public void RequestPhotoChange(string aCommand)
        {
            string[] parts = aCommand.Trim().Split(new[] { ' ' }, 2);
            string payload = "<photo action=\"" + SecurityElement.Escape(parts[0]) + "\"" + (parts.Length > 1 ? " photo_id=\"" + SecurityElement.Escape(parts[1]) + "\"" : "") + "/>";
            Send("dm", "eca_photo_change_request", payload);
        }

        /// <summary>
        /// Sends a raw message line, as the server would.
        /// </summary>
        public void Send(string aSender, string aType, string aPayload)
        {
            lock (this)
            {
                if (fWriter == null) return;
                fWriter.WriteLine("<message sender=\"" + aSender + "\" receiver=\"" + "companions" + "\" counter=\"" + (++fCounter) + "\" type=\"" + aType + "\">" + aPayload + "</message>");
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = fListener.AcceptTcpClient();
                    lock (this)
                    {
                        fWriter = new StreamWriter(client.GetStream(), new UTF8Encoding(false));
                        fWriter.AutoFlush = true;
                    }
                    new Thread(() => Receive(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
        }

        private void Receive(TcpClient aClient)
        {
            try
            {
                StreamReader reader = new StreamReader(aClient.GetStream(), Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    lock (fLog) fLog.WriteLine(line);
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(line);
                    if (doc.DocumentElement.GetAttribute("type") != "asr_nbest") continue;
                    XmlElement hypothesis = (XmlElement)doc.GetElementsByTagName("hypothesis")[0];
                    string text = hypothesis == null ? "" : hypothesis.GetAttribute("text");
                    Send("nlg", "utterance_start", "<utterance text=\"" + SecurityElement.Escape("Říkáte: " + text) + "\"/>");
                    Send("nlg", "utterance_done", "<utterance/>");
                }
            }
            catch (Exception ex)
            {
                lock (fLog) fLog.WriteLine("Connection closed: " + ex.Message);
            }
        }
    }
}
