// Stand-in for the Feedback Explorer file: the server and key of a feedback project, the
// configuration read from a server, and the files saved under the user's documents.
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using TELTATRO.CoreKit;
using TELTATRO.XmlKit;

namespace Service.FeedbackExplorer.Client
{
    public class FeedbackExplorerFile
    {
        public const string Extension = ".flfb";

        public string LiveHelpServer { get; set; }
        public string LiveHelpKey { get; set; }
        public IUrl SourceUrl { get; set; }
        public int ServerVersion { get; set; }
        public bool AnonymousCommentsEnabled { get; private set; }
        public bool FilteredCommentsEnabled { get; private set; }
        public string Reviewers { get; private set; }
        public string Administrators { get; private set; }
        public string ExcludedIPs { get; private set; }
        public XmlNode Users { get; private set; }

        public static IUrl MyFeedbackExplorerPath
        {
            get
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "My Feedback Explorer Projects");
                Directory.CreateDirectory(path);
                return new Url(path);
            }
        }

        static string GlobalPathsFile => Path.Combine(MyFeedbackExplorerPath.ToString(), "paths.xml");

        /// <summary>The server with a scheme (http:// when none was typed) and no trailing slash.</summary>
        public static IUrl CreateFeedbackExplorerRootSecure(string server)
        {
            server = (server ?? string.Empty).Trim().TrimEnd('/');
            return new Url(server.Contains("://") ? server : "http://" + server);
        }

        public IUrl CreateServiceUrlSecure() => CreateFeedbackExplorerRootSecure(LiveHelpServer);

        public void LoadDocument(XmlDocument doc)
        {
            XmlElement root = doc.DocumentElement;
            AnonymousCommentsEnabled = root.GetAttributeBool("AnonymousComments");
            FilteredCommentsEnabled = root.GetAttributeBool("FilteredComments");
            Reviewers = root.GetAttributeString("Reviewers");
            Administrators = root.GetAttributeString("Administrators");
            ExcludedIPs = root.GetAttributeString("ExcludedIPs");
            Users = root["Users"];
        }

        public void Save()
        {
            new XElement("FeedbackExplorerFile", new XAttribute("LiveHelpServer", LiveHelpServer ?? string.Empty), new XAttribute("LiveHelpKey", LiveHelpKey ?? string.Empty))
                .Save(SourceUrl.ToString());
        }

        /// <summary>Records SourceUrl as the file for this key and server.</summary>
        public void SaveGlobalPath()
        {
            XElement root = File.Exists(GlobalPathsFile) ? XElement.Load(GlobalPathsFile) : new XElement("Paths");
            Find(root, LiveHelpKey, LiveHelpServer)?.Remove();
            root.Add(new XElement("Path", new XAttribute("Key", LiveHelpKey), new XAttribute("Server", LiveHelpServer), new XAttribute("File", SourceUrl.ToString())));
            root.Save(GlobalPathsFile);
        }

        public static IUrl GetPathForKey(string key, string server)
        {
            string file = File.Exists(GlobalPathsFile) ? (string)Find(XElement.Load(GlobalPathsFile), key, server)?.Attribute("File") : null;
            return file == null ? null : new Url(file);
        }

        static XElement Find(XElement root, string key, string server) =>
            root.Elements("Path").FirstOrDefault(e => (string)e.Attribute("Key") == key && (string)e.Attribute("Server") == server);
    }
}
