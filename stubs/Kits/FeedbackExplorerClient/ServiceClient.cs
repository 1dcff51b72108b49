// Stand-in for the Feedback/Pulse web service client: each call is one HTTP round trip to the
// server stand-in (stubs/PulseServer); a server error becomes an exception carrying its message.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace Service.FeedbackExplorer.Client
{
    public class ServiceClient
    {
        readonly string mUrl;

        public ServiceClient(string url)
        {
            mUrl = url.TrimEnd('/');
        }

        public XmlDocument GetConfiguration(string key) => Send("configuration", new NameValueCollection { { "key", key } });

        public XmlDocument GetCommunities(string user, string password) => Send("communities", new NameValueCollection { { "user", user }, { "password", password } });

        public XmlDocument AddCommunity(string name) => Send("communities/add", new NameValueCollection { { "name", name } });

        public XmlDocument AddCommunity(string name, string url) => Send("communities/add", new NameValueCollection { { "name", name }, { "url", url } });

        public XmlDocument UpdateCommunity(string key, string name, string url) => Send("communities/update", new NameValueCollection { { "key", key }, { "name", name }, { "url", url } });

        public XmlDocument RenameCommunity(string name, string key) => Send("communities/update", new NameValueCollection { { "key", key }, { "name", name } });

        public XmlDocument DeleteCommunities(string[] keys) => Send("communities/delete", new NameValueCollection { { "keys", string.Join(",", keys) } });

        public XmlDocument GetCommunityTopics(string key) => Send("communities/topics", new NameValueCollection { { "key", key } });

        public XmlDocument SyncCommunity(string key, XmlDocument sync) => Send("communities/sync", new NameValueCollection { { "key", key }, { "sync", sync.OuterXml } });

        XmlDocument Send(string operation, NameValueCollection values)
        {
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                byte[] answer;
                try
                {
                    answer = client.UploadValues(mUrl + "/" + operation, values);
                }
                catch (WebException ex) when (ex.Response is HttpWebResponse response)
                {
                    string message;
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    {
                        message = reader.ReadToEnd();
                    }
                    if (response.StatusCode == HttpStatusCode.NotFound || message.Length == 0)
                    {
                        message = string.Format("The request failed with HTTP status {0}: {1}", (int)response.StatusCode, response.StatusDescription);
                    }
                    throw new WebException(message, ex);
                }
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(Encoding.UTF8.GetString(answer));
                return doc;
            }
        }
    }
}
