/*
 * Checks that the external feedback application is installed before anything opens, and offers a
 * download dialog when it is missing and a window is given. Open passes a given URL to a
 * UserAssistent built on the caller's control, and Launch does the same with a newly constructed
 * Url. LaunchForKey first finds or creates a per-key file under a unique name and then opens it.
 * The application location always comes from GetPath, so the install check and the opening calls
 * look at the same path.
 */
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LiveHelpKeyKit;
using Service.FeedbackExplorer.Client;

namespace TELTATRO.LiveHelpFlareIntegrationKit
{
    /// <summary>
    /// FeedbackExplorerClient
    /// </summary>
    public static class FeedbackExplorerClient
    {
        /// <summary>
        /// Returns false without opening anything when the install check fails; otherwise returns
        /// the result of TryOpenRemoteFile for the given URL.
        /// </summary>
        public static bool Open(Control refw, IUrl url)
        {
            if (!TestIfFeedbackExplorerInstalled(refw))
            {
                return false;
            }

            var feedbackExplorer = new UserAssistent(refw);
            var path = GetPath();

            return feedbackExplorer.TryOpenRemoteFile("b3-is-madcap-live-help-admin", path, url);
        }

        /// <summary>
        /// Works like Open but discards the outcome of the open attempt, so callers cannot tell
        /// whether it worked.
        /// </summary>
        public static void Launch(Control refw)
        {
            if (!TestIfFeedbackExplorerInstalled(refw))
            {
                return;
            }

            var feedbackExplorer = new UserAssistent(refw);
            var path = GetPath();

            var topicUrl = new Url();
            feedbackExplorer.TryOpenRemoteFile("b3-is-madcap-live-help-admin", path, topicUrl);
        }

        /// <summary>
        /// Whether the application counts as installed depends only on whether the path from
        /// GetPath exists; with a null refw no dialog is shown and false is returned silently.
        /// </summary>
        public static bool TestIfFeedbackExplorerInstalled(Control refw)
        {
            const string productName = "FeedbackExplorer";
            const string category = "MadCap Software";

            // Check if Feedback Explorer has been installed
            var registryPath = new PropertyPath();
            registryPath.Add("CurrentUser");
            registryPath.Add("Software");
            registryPath.Add(category);
            registryPath.Add(productName);
            // Both keys are opened read-only and are disposed when the block ends, including on
            // the early returns below.
            using (Registry userRoot = new ReadOnlyRegistry(registryPath))
            using (Registry licenseDataKey = new ReadOnlyRegistry(userRoot, "License"))
            {
                licenseDataKey.GetAttributeString("LicenseKey");
                var path = GetPath();
                var installed = path.DoesFileExist();

                if (!installed)
                {
                    // Offer link to Feedback Explorer installation wizard for download
                    if (refw == null)
                    {
                        return false;
                    }

                    using (var dialog = new DownloadFeedbackExplorerDialog())
                    {
                        dialog.Run(refw);
                    }
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Reuses the file already recorded for this key and server if it still exists on disk;
        /// otherwise it creates a new file from name, saves it and opens it.
        /// </summary>
        public static bool LaunchForKey(Control refw, string name, string key, string server)
        {
            if (!TestIfFeedbackExplorerInstalled(refw))
            {
                return false;
            }

            var url = FeedbackExplorerFile.GetPathForKey(key, server);

            // If the file already exists - use it
            if (url != null && url.DoesFileExist())
            {
                return Open(refw, url);
            }

            // Generate a new file
            var file = new FeedbackExplorerFile
            {
                LiveHelpServer = server,
                LiveHelpKey = key
            };

            // Allocate a unique name for it
            var path = FeedbackExplorerFile.MyFeedbackExplorerPath.AddFile(name, FeedbackExplorerFile.Extension);
            // A unique URL is generated so that an existing file with the same name is not
            // overwritten.
            var newUrl = FileSystem.Shared.GenerateUniqueUrl(path);
            file.SourceUrl = newUrl;

            // Save it
            file.Save();
            file.SaveGlobalPath();

            // Open it
            return Open(refw, newUrl);
        }

        public static IUrl GetPath()
        {
            return Registry.GetMadCapApplicationPath("FeedbackExplorer");
        }

        /// <summary>
        /// The fourth constructor argument is passed as null, and the returned string is the id's
        /// Encoded form.
        /// </summary>
        public static string GetTopicId(string key, string version, string path)
        {
            var id = new LiveHelpTopicEncryptedId(key, version, path, null);
            return id.Encoded;
        }
    }
}
