// Stand-in for a Pulse/Feedback server: HTTP on 127.0.0.1, state in memory seeded from data.xml.
// Paths under /pulse serve the Pulse flavour (configuration at version 5 or more, users and
// communities); other paths serve the Feedback flavour (configuration by key, version 4).
// Usage: PulseServer.exe <port> [data.xml]
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Xml.Linq;

namespace PulseServer
{
    public class PulseServer : IDisposable
    {
        readonly HttpListener mListener = new HttpListener();
        readonly XElement mData;

        public PulseServer(int port, string dataFile)
        {
            mData = XElement.Load(dataFile);
            mListener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public static int Main(string[] args)
        {
            string data = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml");
            using (PulseServer server = new PulseServer(int.Parse(args[0]), data))
            {
                server.Start();
                Console.WriteLine("Pulse/Feedback server stand-in on http://127.0.0.1:" + args[0] + "/ (Pulse under /pulse)");
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
            return 0;
        }

        /// <summary>The Pulse licence state it reports; not activated unless set here.</summary>
        public XElement PulseConfiguration => mData.Element("PulseConfiguration");

        public void Start()
        {
            mListener.Start();
            mListener.BeginGetContext(OnContext, null);
        }

        public void Dispose() => mListener.Close();

        void OnContext(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = mListener.EndGetContext(result);
                mListener.BeginGetContext(OnContext, null);
            }
            catch (Exception)
            {
                return;
            }
            int status = 200;
            string body;
            try
            {
                string form = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                lock (mData)
                {
                    body = Handle(context.Request.Url.AbsolutePath.TrimEnd('/'), HttpUtility.ParseQueryString(form));
                }
                if (body == null)
                {
                    status = 404;
                    body = string.Empty;
                }
            }
            catch (ServerError ex)
            {
                status = ex.Status;
                body = ex.Message;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = status == 200 ? "text/xml; charset=utf-8" : "text/plain; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>The answer to one request, or null for an unknown path.</summary>
        string Handle(string path, NameValueCollection form)
        {
            string[] operations = { "/configuration", "/communities", "/communities/add", "/communities/update", "/communities/delete", "/communities/topics", "/communities/sync" };
            string operation = operations.Where(o => path.EndsWith(o, StringComparison.OrdinalIgnoreCase)).OrderByDescending(o => o.Length).FirstOrDefault();
            if (operation == null)
            {
                return null;
            }
            bool pulse = path.Substring(0, path.Length - operation.Length).ToLowerInvariant().Contains("/pulse");
            if (operation == "/configuration")
            {
                if (pulse)
                {
                    return PulseConfiguration.ToString();
                }
                if (!mData.Element("FeedbackKeys").Elements().Any(k => (string)k.Attribute("Value") == form["key"]))
                {
                    throw new ServerError(403, "LiveHelpServer Error: the license key is not valid on this server.");
                }
                return mData.Element("FeedbackConfiguration").ToString();
            }
            if (!pulse)
            {
                return null;
            }
            XElement communities = mData.Element("Communities");
            switch (operation)
            {
                case "/communities":
                    XElement user = mData.Element("Users").Elements().FirstOrDefault(u => (string)u.Attribute("Name") == form["user"]);
                    if (user == null || (string)user.Attribute("Password") != form["password"])
                    {
                        throw new ServerError(403, "LiveHelpServer Error Code 1: invalid user name or password.");
                    }
                    if (!(bool)user.Attribute("Access"))
                    {
                        throw new ServerError(403, "LiveHelpServer Error Code 2: this user can not access the communities.");
                    }
                    return CommunityList((bool)user.Attribute("Manage"));
                case "/communities/add":
                    CheckUniqueName(form["name"], null);
                    communities.Add(new XElement("Community", new XAttribute("Name", form["name"]), new XAttribute("Key", Guid.NewGuid().ToString()), new XAttribute("Url", form["url"] ?? string.Empty)));
                    return CommunityList(true);
                case "/communities/update":
                    XElement community = Find(form["key"]);
                    CheckUniqueName(form["name"], community);
                    community.SetAttributeValue("Name", form["name"]);
                    if (form["url"] != null)
                    {
                        community.SetAttributeValue("Url", form["url"]);
                    }
                    return CommunityList(true);
                case "/communities/delete":
                    foreach (string key in form["keys"].Split(','))
                    {
                        Find(key).Remove();
                    }
                    return CommunityList(true);
                case "/communities/topics":
                    return Topics(Find(form["key"]));
                default:
                    XElement target = Find(form["key"]);
                    foreach (XElement topic in XElement.Parse(form["sync"]).Elements("topic"))
                    {
                        Sync(target, topic);
                    }
                    return Topics(target);
            }
        }

        static void Sync(XElement community, XElement topic)
        {
            string action = (string)topic.Attribute("Action");
            string link = (string)topic.Attribute("Link");
            XElement existing = community.Elements("Topic").FirstOrDefault(t => (string)t.Attribute("Link") == (action == "sync-topic" ? (string)topic.Attribute("OriginalLink") : link));
            switch (action)
            {
                case "add-topic":
                    community.Add(new XElement("Topic", new XAttribute("Title", (string)topic.Attribute("Title")), new XAttribute("Link", link)));
                    break;
                case "delete-topic":
                    existing?.Remove();
                    break;
                case "sync-title":
                case "sync-topic":
                    existing?.SetAttributeValue("Title", (string)topic.Attribute("Title"));
                    existing?.SetAttributeValue("Link", link);
                    break;
            }
        }

        XElement Find(string key) => mData.Element("Communities").Elements().FirstOrDefault(c => (string)c.Attribute("Key") == key)
            ?? throw new ServerError(400, "LiveHelpServer Error: there is no community with the key '" + key + "'.");

        void CheckUniqueName(string name, XElement self)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ServerError(400, "LiveHelpServer Error: a community needs a name.");
            }
            if (mData.Element("Communities").Elements().Any(c => c != self && string.Equals((string)c.Attribute("Name"), name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ServerError(409, "LiveHelpServer Error: A system with the name '" + name + "' already exists.");
            }
        }

        string CommunityList(bool allowManagement) => new XElement("Communities", new XAttribute("AllowManagement", allowManagement),
            mData.Element("Communities").Elements().Select(c => new XElement("Community", c.Attributes()))).ToString();

        static string Topics(XElement community) => new XElement("Topics", community.Elements("Topic")).ToString();

        class ServerError : Exception
        {
            public ServerError(int status, string message) : base(message)
            {
                Status = status;
            }

            public int Status { get; }
        }
    }
}
