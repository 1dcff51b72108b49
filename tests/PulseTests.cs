/*
 * Drives the LiveHelp target page for the Pulse and Feedback providers end to end against a local
 * HTTP server started for each test, by scripting UI steps that run inside the page's modal dialog
 * loop. OpenServer builds each session: it selects the provider and URL, plays the test's own
 * steps against the page, then waits for the page to settle and closes the dialog. Tests copy
 * control texts into locals while the dialog is open and assert on them after OpenServer returns,
 * when the form is already closed.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.LiveHelpFlareIntegrationKit;
using Xunit;
using static LiveHelp.Tests.Ui;

namespace LiveHelp.Tests
{
    public class PulseTests
    {
        /// <summary>Opens the page on the Pulse/Feedback provider with url typed in, then plays steps.</summary>
        internal static LiveHelpTargetDialogPage OpenServer(string url, params Func<LiveHelpTargetDialogPage, bool>[] steps)
        {
            // Play only schedules timer ticks, so none of the steps run until root.Run below
            // enters the dialog's message loop.
            var editor = Editor();
            editor.Show();
            Dialog root = editor.CreateAnalyticsDialog(out LiveHelpTargetDialogPage page);
            // The first step is retried until the page is visible, so the provider and URL are set
            // only on a shown page. The caller's steps follow, each bound to page. The script ends
            // by waiting for Settled and then closing root once no modal child or progress dialog
            // is open.
            Play(new Func<bool>[] { () => page.Visible, () =>
                {
                    ChooseProvider(page, LiveHelpServerType.PulseOrFeedback);
                    Get<ComboBox>(page, "sync_attribute_LiveHelpServer").Text = url;
                    return true;
                } }.Concat(steps.Select(s => (Func<bool>)(() => s(page)))).Concat(new Func<bool>[] { () => Settled(page), CloseWhenIdle(root) }).ToArray());
            // Returns only after the dialog has closed, either through CloseWhenIdle or through
            // Play's 30 second timeout.
            root.Run(editor);
            return page;
        }

        internal static bool LogIn(string user, string password)
        {
            // While no visible login dialog exists this returns false, so Play retries the step on
            // each tick until the page opens one. Clicking OK then continues from inside that
            // dialog's own loop.
            LoginDialog login = Top<LoginDialog>();
            if (login == null)
            {
                return false;
            }
            Get<TextBox>(login, "mUser").Text = user;
            Get<TextBox>(login, "mPassword").Text = password;
            Click(login, "mOK");
            return true;
        }

        /// <summary>No configuration download or progress dialog is running.</summary>
        internal static bool Settled(Control page) => Text(page, "mDownloadingInformation") != "Downloading configuration..." && Top<ThreadProgressDialog>() == null && page.Enabled;

        internal static string Text(Control page, string name) => Get<Control>(page, name).Text;

        [Fact]
        public void PulseLoginListsCommunitiesChoosesOneAndLogsOut()
        {
            Run(() =>
            {
                using (var server = Server(out string url))
                {
                    string configuration = null, key = null, user = null;
                    string[] afterLogout = null;
                    var page = OpenServer(url + "/pulse",
                        p => LogIn("author", "author-pass"),
                        p => Get<ComboBox>(p, "mCommunityList").Items.Count == 3,
                        p =>
                        {
                            // Read before a community is chosen, while the page still shows the
                            // configuration and login of the signed-in author.
                            configuration = Text(p, "mPulseCurrentConfiguration");
                            user = Text(p, "mCurrentLogin");
                            Choose(p, Get<ComboBox>(p, "mCommunityList"), i => i.Label == "Support");
                            key = Text(p, "sync_attribute_LiveHelpKey");
                            return true;
                        },
                        Settled,
                        p =>
                        {
                            p.RunOperation(Get<Button>(p, "mForgetLogin"));
                            afterLogout = Get<ComboBox>(p, "mCommunityList").Items.Cast<DialogItem>().Select(i => i.Label).ToArray();
                            return true;
                        });
                    Assert.Contains("Not Activated", configuration);
                    Assert.Contains("Internal Users: 2/10", configuration);
                    // The activation notice reaches the test as a message collected by the UA
                    // handler, not as control text.
                    Assert.True(Said("has not been activated"));
                    Assert.Equal("author", user);
                    Assert.Equal("c1a0b9f4-7d1e-4c55-9c1e-2f8d6a1b0002", key);
                    Assert.Equal(new[] { "None" }, afterLogout);
                }
            });
        }

        [Fact]
        public void RefreshAndViewRefreshDownloadTheConfigurationAgain()
        {
            Run(() =>
            {
                using (var server = Server(out string url))
                {
                    string afterRefresh = null, afterViewRefresh = null;
                    // Each server change is made inside a step and followed by a step that waits
                    // for the page to show it. The first wait also rejects text containing "Not",
                    // because "Not Activated" already contains "Activated". The second change is
                    // reloaded through a ViewRefreshCommand sent to the root dialog rather than
                    // through the refresh button.
                    OpenServer(url + "/pulse",
                        p => LogIn("author", "author-pass"),
                        p => Get<ComboBox>(p, "mCommunityList").Items.Count == 3,
                        p => { server.PulseConfiguration.SetAttributeValue("Activated", "true"); Click(p, "mRefreshPulseConfiguration"); return true; },
                        p => (afterRefresh = Text(p, "mPulseCurrentConfiguration")).Contains("Activated") && !afterRefresh.Contains("Not"),
                        p => { server.PulseConfiguration.SetAttributeValue("AllowedInternalUsers", "20"); p.RootDialog.OnCommand(new CommandContext(new ViewRefreshCommand())); return true; },
                        p => (afterViewRefresh = Text(p, "mPulseCurrentConfiguration")).Contains("2/20"));
                    Assert.Contains("Internal Users: 2/20", afterViewRefresh);
                }
            });
        }

        [Fact]
        public void FeedbackKeyIsRefusedAndBehindTheCheckTheConfigurationIsSummarised()
        {
            Run(() =>
            {
                using (var server = Server(out string url))
                {
                    string refused = null, summary = null;
                    // The test waits until the page reports "(Not a valid key)" for the typed
                    // Feedback key. It then invokes the private StartDownloadTarget by reflection
                    // with the same URL and key, which reaches the download that the refusal holds
                    // back. The last step waits for the summary to contain the server version
                    // line.
                    OpenServer(url + "/feedback",
                        p => { Get<TextBox>(p, "sync_attribute_LiveHelpKey").Text = "FB-2026-DEMO"; return true; },
                        p => (refused = Text(p, "mDownloadingInformation")) == "(Not a valid key)",
                        p =>
                        {
                            typeof(LiveHelpTargetDialogPage).GetMethod("StartDownloadTarget", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(p, new object[] { url + "/feedback", "FB-2026-DEMO" });
                            return true;
                        },
                        p => (summary = Text(p, "mCurrentConfiguration")).Contains("Server version"));
                    Assert.Equal("(Not a valid key)", refused);
                    Assert.Contains("Anonymous comments: enabled", summary);
                    Assert.Contains("Administrators: admin@example.com, editor@example.com", summary);
                    Assert.Contains("Excluded IPs: 10.0.0.8, 10.0.0.9", summary);
                    Assert.Contains("Server version: 4", summary);
                    Assert.Contains("Expiration date", summary);
                }
            });
        }

        [Fact]
        public void WrongPasswordAndMissingServerAreReported()
        {
            Run(() =>
            {
                using (var server = Server(out string url))
                {
                    string error = null;
                    // Both sessions run inside one Run call. The first waits until a login failure
                    // message is collected. The second points at port 1 on loopback, where the
                    // test expects no answer, and waits for the connection error in the status
                    // text.
                    OpenServer(url + "/pulse", p => LogIn("author", "wrong"), p => Said("Invalid user credentials"));
                    OpenServer("http://127.0.0.1:1/pulse", p => (error = Text(p, "mDownloadingInformation")).StartsWith("Error connecting to http://127.0.0.1:1/pulse"));
                    Assert.True(Said("Invalid user credentials"));
                    Assert.StartsWith("Error connecting to", error);
                }
            });
        }
    }
}
