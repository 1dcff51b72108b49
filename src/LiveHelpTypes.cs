using System.Xml;

namespace TELTATRO.LiveHelpFlareIntegrationKit
{
    /// <summary>
    /// The analytics provider chosen for a target.
    /// </summary>
    public enum LiveHelpServerType
    {
        None,
        MadCloud,
        PulseOrFeedback,
    }

    /// <summary>
    /// What a remap does with one topic of the community.
    /// </summary>
    public enum SyncAction
    {
        None,
        AddTopic,
        DeleteTopic,
        SyncTitle,
        SyncTopic,
    }

    /// <summary>
    /// One topic compared between the project TOC and the community. OriginalTitle is the
    /// community's title for a title sync; OriginalTopic is the community topic a link is
    /// reassigned from.
    /// </summary>
    public class LiveHelpSyncTopic
    {
        public string Title { get; set; }
        public string Link { get; set; }
        public SyncAction Action { get; set; }
        public string OriginalTitle { get; set; }
        public LiveHelpSyncTopic OriginalTopic { get; set; }
    }

    /// <summary>
    /// Implemented by the host's target editor: the project's TOC as topic elements with Title and
    /// Link attributes.
    /// </summary>
    public interface ICommunityProvider
    {
        XmlDocument GetCommunityToc();
    }

    /// <summary>
    /// Implemented by the host's target editor: the kind of output the target builds.
    /// </summary>
    public interface IOutputAnalyticsTargetProvider
    {
        bool IsCHMTarget { get; }
        bool IsWebHelpTarget { get; }
    }

    /// <summary>
    /// What the host calls on the analytics page of a target file.
    /// </summary>
    public interface ITargetFileAnalyticsProvider
    {
        void ResetAnalyticsValues();
    }
}
