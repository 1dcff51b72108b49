/*
 * A background worker fetches a server's configuration for one key through the service client and
 * exposes it as Document, with its Version attribute parsed as an integer. All three properties
 * are set on the worker thread in OnDoWork, so they are meant to be read after it completes. Every
 * exception is caught there, so a failure shows in Exception and a Version of -1 rather than
 * escaping OnDoWork.
 */
using System;
using System.ComponentModel;
using System.Xml;
using Service.FeedbackExplorer.Client;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.LiveHelpFlareIntegrationKit
{
    /// <summary>
    /// Downloads a server's configuration for a key. On failure Document is null, Exception holds
    /// the error and Version is -1.
    /// </summary>
    public class GetTargetCustomBackgroundWorker : CustomBackgroundWorker
    {
        private readonly IUrl mUrl;
        private readonly string mKey;

        public GetTargetCustomBackgroundWorker(ExecContext context, IUrl url, string key)
        {
            mUrl = url;
            mKey = key;
        }

        public XmlDocument Document { get; private set; }
        public int Version { get; private set; }
        public Exception Exception { get; private set; }

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            try
            {
                ServiceClient client = new ServiceClient(mUrl.ToString());
                Document = client.GetConfiguration(mKey);
                // GetAttribute gives an empty string when Version is missing, and int.Parse then
                // throws. So a document without a numeric Version counts as a failure, and
                // Document is reset to null.
                Version = int.Parse(Document.DocumentElement.GetAttribute("Version"));
            }
            catch (Exception ex)
            {
                Document = null;
                Exception = ex;
                Version = -1;
            }
        }
    }
}
