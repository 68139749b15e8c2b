/*
 * Exchanges line-delimited XML envelopes with a dialogue server over one TCP connection. Init
 * connects, sets up a UTF-8 writer under a shared lock and starts a background thread that parses
 * each incoming line as an XML element and raises OnIncommingMessage with its inner markup and the
 * envelope read from its attributes. SendMessage renders a payload, wraps it and writes it as one
 * line under the same lock. Deinit closes the socket and clears the writer, after which sends are
 * dropped. Every attribute value is escaped through Attr.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace Companions.Comunication
{
    /// <summary>
    /// The client of the Inamode dialogue server. Messages go over TCP one a line, as
    /// &lt;message sender=".." receiver=".." counter=".." type=".."&gt;payload&lt;/message&gt;; the
    /// payload is XML. Without a connection sending does nothing.
    /// </summary>
    public static class InamodeClient
    {
        /// <summary>
        /// Written as the sender attribute of every outgoing envelope.
        /// </summary>
        public const string SENDER = "companions";

        public delegate void OnIncommingMessageDelegate(string aMessage, MessageEnvelope aEnvelope);

        /// <summary>
        /// A message received: its payload and its envelope. Raised on the receiving thread.
        /// </summary>
        public static event OnIncommingMessageDelegate OnIncommingMessage;

        /// <summary>
        /// Guards the fClient and fWriter pair so Init, Deinit and SendMessage never see one set
        /// without the other; Receive compares fClient without taking it.
        /// </summary>
        private static readonly object fLock = new object();
        private static TcpClient fClient;
        private static StreamWriter fWriter;

        /// <summary>
        /// Connects to the server (a host name or a URL) and starts receiving.
        /// </summary>
        public static void Init(string aUrl, int aPort)
        {
            Uri uri;
            string host = Uri.TryCreate(aUrl, UriKind.Absolute, out uri) && uri.Host.Length > 0 ? uri.Host : aUrl;
            // The constructor connects synchronously and throws on failure before any shared state
            // changes.
            TcpClient client = new TcpClient(host, aPort);
            lock (fLock)
            {
                fClient = client;
                // UTF8Encoding(false) writes no byte-order mark, so the first line sent starts
                // with the element; AutoFlush pushes each WriteLine out at once.
                fWriter = new StreamWriter(client.GetStream(), new UTF8Encoding(false));
                fWriter.AutoFlush = true;
            }
            Thread receiver = new Thread(Receive);
            receiver.IsBackground = true;
            receiver.Name = "Inamode";
            // The thread gets its own client object rather than reading fClient, so a later Init
            // or Deinit doesn't switch the connection under it; being a background thread, it
            // doesn't keep the process alive.
            receiver.Start(client);
        }

        public static void Deinit()
        {
            lock (fLock)
            {
                // Closing the socket ends the blocked read in Receive; since fClient is then null,
                // that thread's exception is not logged.
                if (fClient != null) fClient.Close();
                fClient = null;
                fWriter = null;
            }
        }

        public static void SendMessage(MessagePayload aPayload, string aReceiver, int aCounter, string aMessageType)
        {
            lock (fLock)
            {
                // Without a connection the message is silently dropped.
                if (fWriter == null) return;
                MessageEnvelope envelope = new MessageEnvelope(SENDER, aReceiver, aCounter, aMessageType);
                // Writing inside the lock keeps messages from different threads from mixing within
                // a line.
                fWriter.WriteLine(envelope.Wrap(aPayload.ToXml()));
            }
        }

        private static void Receive(object aClient)
        {
            try
            {
                StreamReader reader = new StreamReader(((TcpClient)aClient).GetStream(), Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Blank lines are skipped; any other line must be one complete XML element, or
                    // LoadXml throws and reception ends in the catch below.
                    if (line.Trim().Length == 0) continue;
                    XmlDocument doc = new XmlDocument();
                    // With no resolver the parser fetches no external DTD or entity.
                    doc.XmlResolver = null;
                    doc.LoadXml(line);
                    XmlElement root = doc.DocumentElement;
                    int counter;
                    // A missing or non-numeric counter leaves counter at 0.
                    int.TryParse(root.GetAttribute("counter"), out counter);
                    MessageEnvelope envelope = new MessageEnvelope(root.GetAttribute("sender"), root.GetAttribute("receiver"), counter, root.GetAttribute("type"));
                    // The local copy avoids calling null when the last handler is removed on
                    // another thread between the test and the call.
                    OnIncommingMessageDelegate handler = OnIncommingMessage;
                    // InnerXml passes the payload markup without the surrounding message element.
                    if (handler != null) handler(root.InnerXml, envelope);
                }
            }
            catch (Exception ex)
            {
                // Logged only while this thread's client is still the current one; an error after
                // Deinit or a new Init is expected and dropped.
                if (fClient == aClient) Universal.Log.Error("Spojení s Inamode bylo přerušeno", ex);
            }
        }

        private static string Attr(string aName, object aValue)
        {
            // Convert.ToString gives an empty string for null, and SecurityElement.Escape turns &,
            // <, >, quotes and apostrophes into entities; e.g. ("text", "a<b") gives
            // text="a&lt;b".
            return " " + aName + "=\"" + SecurityElement.Escape(Convert.ToString(aValue)) + "\"";
        }

        /// <summary>
        /// The four envelope attributes; built for outgoing messages and filled from the attributes
        /// of incoming ones.
        /// </summary>
        public class MessageEnvelope
        {
            public string Sender;
            public string Receiver;
            public int Counter;
            public string MessageType;

            public MessageEnvelope(string aSender, string aReceiver, int aCounter, string aMessageType)
            {
                Sender = aSender;
                Receiver = aReceiver;
                Counter = aCounter;
                MessageType = aMessageType;
            }

            public string Wrap(string aPayload)
            {
                // Attributes are escaped but aPayload is inserted as is, so it must already be
                // well-formed XML.
                return "<message" + Attr("sender", Sender) + Attr("receiver", Receiver) + Attr("counter", Counter) + Attr("type", MessageType) + ">" + aPayload + "</message>";
            }
        }

        public abstract class MessagePayload
        {
            public abstract string ToXml();
        }

        /// <summary>
        /// The user's utterance (asr_nbest): its text, login and time in ms.
        /// </summary>
        public class MessagePayload_NBEST : MessagePayload
        {
            public static int Counter;
            public long TimeBegin;
            public long TimeEnd;
            public string Text;
            public string Login;

            public MessagePayload_NBEST(long aTimeBegin, long aTimeEnd, string aText, string aLogin)
            {
                TimeBegin = aTimeBegin;
                TimeEnd = aTimeEnd;
                Text = aText;
                Login = aLogin;
            }

            public override string ToXml()
            {
                // A single hypothesis with rank 1; e.g. login "a", times 0 and 900 and text
                // "hello" give <nbest login="a" time_begin="0" time_end="900"><hypothesis rank="1"
                // text="hello"/></nbest>.
                return "<nbest" + Attr("login", Login) + Attr("time_begin", TimeBegin) + Attr("time_end", TimeEnd) + "><hypothesis" + Attr("rank", 1) + Attr("text", Text) + "/></nbest>";
            }
        }

        /// <summary>
        /// A photo shown (eca_photo_change_ack).
        /// </summary>
        public class MessagePayload_PhotoChanged : MessagePayload
        {
            public static int Counter;
            public string Action;
            public string Login;
            public string PhotoName;
            public string Initiator;
            public int Index;
            public int Count;

            public MessagePayload_PhotoChanged(string aAction, string aLogin, string aPhotoName, string aInitiator, int aIndex, int aCount)
            {
                Action = aAction;
                Login = aLogin;
                PhotoName = aPhotoName;
                Initiator = aInitiator;
                Index = aIndex;
                Count = aCount;
            }

            public override string ToXml()
            {
                return "<photo" + Attr("action", Action) + Attr("login", Login) + Attr("photo_id", PhotoName) + Attr("initiator", Initiator) + Attr("index", Index) + Attr("count", Count) + "/>";
            }
        }

        /// <summary>
        /// The user signs in (eca_presence) or out (eca_presence_off).
        /// </summary>
        public class MessagePayload_SignInOut : MessagePayload
        {
            public static int Counter;
            public string Login;

            public MessagePayload_SignInOut(string aLogin)
            {
                Login = aLogin;
            }

            public override string ToXml()
            {
                // Sign-in and sign-out share this markup; only the message type passed to
                // SendMessage tells them apart.
                return "<presence" + Attr("login", Login) + "/>";
            }
        }

        /// <summary>
        /// The names of the album's photos (eca_photo_list).
        /// </summary>
        public class MessagePayload_PhotoList : MessagePayload
        {
            public static int Counter;
            public TSave_FileList List;

            public MessagePayload_PhotoList(TSave_FileList aList)
            {
                List = aList;
            }

            public override string ToXml()
            {
                // count is the number of list entries and one photo element follows for each; e.g.
                // two photos give count="2" and two photo children.
                StringBuilder sb = new StringBuilder("<photo_list" + Attr("count", List.fileList.Count) + ">");
                foreach (PhotoItem item in List.fileList) sb.Append("<photo" + Attr("photo_id", item.name) + "/>");
                return sb.Append("</photo_list>").ToString();
            }
        }
    }
}
