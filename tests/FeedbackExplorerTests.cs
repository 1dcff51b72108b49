/*
 * Checks how FeedbackExplorerClient detects, launches and hands files to the FeedbackExplorer.exe
 * beside the tests. Register sets or removes the registry Path value the install check reads.
 * Opened polls the log the launched program writes, one line per file it was asked to open. The
 * install check is tried with no value, with a path to a missing file and with the real path.
 * Launches are checked through the project file they create and then reuse.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Service.FeedbackExplorer.Client;
using TELTATRO.LiveHelpFlareIntegrationKit;
using Xunit;
using static LiveHelp.Tests.Ui;

namespace LiveHelp.Tests
{
    public class FeedbackExplorerTests
    {
        static readonly string smApplication = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FeedbackExplorer.exe");

        static void Register(string path)
        {
            // CreateSubKey opens the key under the current user's vendor key, creating it when
            // absent. Passing false to DeleteValue keeps a missing value from throwing, so null
            // can be passed repeatedly.
            using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(TELTATRO.CoreKit.Registry.VendorKey + "\\FeedbackExplorer"))
            {
                if (path == null)
                {
                    key.DeleteValue("Path", false);
                }
                else
                {
                    key.SetValue("Path", path);
                }
            }
        }

        /// <summary>The files the application stand-in was asked to open, once there are count of them.</summary>
        static string[] Opened(int count)
        {
            // Polls up to 200 times, 100 ms apart, for about 20 seconds in all. On timeout the
            // empty result makes a caller's Last() throw, failing the test.
            for (int i = 0; i < 200; i++)
            {
                string[] lines = File.Exists(FeedbackExplorer.Program.OpenedLog) ? File.ReadAllLines(FeedbackExplorer.Program.OpenedLog) : new string[0];
                if (lines.Length >= count)
                {
                    return lines;
                }
                Thread.Sleep(100);
            }
            return new string[0];
        }

        [Fact]
        public void InstallCheckNeedsTheRegisteredApplicationFileAndOtherwiseOffersTheDownload()
        {
            Run(() =>
            {
                Register(null);
                Assert.False(FeedbackExplorerClient.TestIfFeedbackExplorerInstalled(null));
                // A registered path to a file that does not exist still counts as not installed.
                Register(smApplication + ".missing");
                Assert.False(FeedbackExplorerClient.TestIfFeedbackExplorerInstalled(null));

                var owner = new Form();
                owner.Show();
                string message = null;
                // With nothing installed, LaunchForKey shows DownloadFeedbackExplorerDialog. The
                // step records its message and closes it, after which the launch returns false.
                Play(() => Top<DownloadFeedbackExplorerDialog>() != null,
                    () => { message = Get<Label>(Top<DownloadFeedbackExplorerDialog>(), "mMessage").Text; Top<DownloadFeedbackExplorerDialog>().Close(); return true; });
                Assert.False(FeedbackExplorerClient.LaunchForKey(owner, "Sample", "KEY", "server"));
                Assert.Contains("not installed", message);

                Register(smApplication);
                Assert.True(FeedbackExplorerClient.TestIfFeedbackExplorerInstalled(null));
                Assert.Equal(smApplication, FeedbackExplorerClient.GetPath().ToString());
            });
        }

        [Fact]
        public void LaunchForKeyCreatesAFileNamedAfterTheProjectOpensItAndReusesIt()
        {
            Run(() =>
            {
                Register(smApplication);
                File.Delete(FeedbackExplorer.Program.OpenedLog);
                string key = Guid.NewGuid().ToString(), server = "http://127.0.0.1:8123/feedback";
                string folder = FeedbackExplorerFile.MyFeedbackExplorerPath.ToString();
                // An unrelated Sample.flfb already in the folder makes the created file take the
                // name "Sample (2).flfb".
                File.WriteAllText(Path.Combine(folder, "Sample.flfb"), "an older project's file");

                Assert.True(FeedbackExplorerClient.LaunchForKey(null, "Sample", key, server));
                string first = Opened(1).Last();
                // Launching again for the same key and server opens the same file rather than
                // creating another.
                Assert.True(FeedbackExplorerClient.LaunchForKey(null, "Sample", key, server));
                string second = Opened(2).Last();
                // Launch with no file is logged as "(no file)", the log's third line.
                FeedbackExplorerClient.Launch(null);

                Assert.Equal(Path.Combine(folder, "Sample (2).flfb"), first);
                Assert.Contains(key, File.ReadAllText(first));
                Assert.Equal(first, second);
                Assert.Equal(first, FeedbackExplorerFile.GetPathForKey(key, server).ToString());
                Assert.Equal("(no file)", Opened(3).Last());
            });
        }

        [Fact]
        public void TopicIdChangesWithEachInput()
        {
            // The id must be stable for equal inputs and must change when any single one of the
            // three arguments changes.
            string id = FeedbackExplorerClient.GetTopicId("KEY", "1", "/Content/A.htm");
            Assert.Equal(id, FeedbackExplorerClient.GetTopicId("KEY", "1", "/Content/A.htm"));
            Assert.NotEqual(id, FeedbackExplorerClient.GetTopicId("KEY2", "1", "/Content/A.htm"));
            Assert.NotEqual(id, FeedbackExplorerClient.GetTopicId("KEY", "2", "/Content/A.htm"));
            Assert.NotEqual(id, FeedbackExplorerClient.GetTopicId("KEY", "1", "/Content/B.htm"));
        }
    }
}
