/*
 * Exercises community handling. This covers the Manage Communities dialog against a test server's
 * author account, the Reassign Link dialog inside LiveHelpSyncDialog, and a full sync whose result
 * is compared with the target's table of contents. Dialog helpers return false while their dialog
 * is not on top and otherwise fill it and press OK. Relink selects a tab's first row and sends
 * EditReassignLinkCommand straight to the sync dialog. Communities are looked up by name through a
 * fresh ServiceClient, so asserts see the server's state rather than the dialog's.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using TELTATRO.AppKit;
using TELTATRO.LiveHelpFlareIntegrationKit;
using Xunit;
using static LiveHelp.Tests.PulseTests;
using static LiveHelp.Tests.Ui;

namespace LiveHelp.Tests
{
    public class CommunityTests
    {
        /// <summary>The community's element as the server lists it to the author, or null.</summary>
        static System.Xml.XmlElement Community(string url, string name) =>
            new Service.FeedbackExplorer.Client.ServiceClient(url + "/pulse").GetCommunities("author", "author-pass").DocumentElement
                .ChildNodes.Cast<System.Xml.XmlElement>().FirstOrDefault(c => c.GetAttribute("Name") == name);

        /// <summary>
        /// Joins the first two cells of each row with a bar, so the name Release 2 and its URL give
        /// "Release 2|" followed by the URL.
        /// </summary>
        static string[] Rows(Control dialog) =>
            Get<DataGridView>(dialog, "mCommunities").Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + "|" + r.Cells[1].Value).ToArray();

        /// <summary>
        /// Returns false without acting when no EditCommunityDialog is on top. Otherwise it sets
        /// name and URL and presses OK, whether or not the dialog then accepts them.
        /// </summary>
        static bool EditCommunity(string name, string url)
        {
            var edit = Top<EditCommunityDialog>();
            if (edit == null)
            {
                return false;
            }
            edit.NameText = name;
            edit.Url = url;
            Click(edit, "mOK");
            return true;
        }

        /// <summary>Picks the topic of that title in the open Reassign Link dialog and accepts it.</summary>
        static bool PickLink(string title)
        {
            var relink = Top<LiveHelpReassignLinkDialog>();
            if (relink == null)
            {
                return false;
            }
            // An item whose value is not a LiveHelpSyncTopic compares as a null title and is never
            // picked.
            Choose(relink, Get<ComboBox>(relink, "mSyncTopicsList"), i => (i.Value as LiveHelpSyncTopic)?.Title == title);
            Click(relink, "mOK");
            return true;
        }

        /// <summary>
        /// Single throws unless the tab holds exactly one CustomDataGridView.
        /// </summary>
        static CustomDataGridView Grid(Dialog sync, string page) => Get<TabPage>(sync, page).Controls.OfType<CustomDataGridView>().Single();

        /// <summary>Runs Reassign Link on the first row of that tab, as the grid's context menu does.</summary>
        static bool Relink(LiveHelpSyncDialog sync, string page)
        {
            // OnCommand is called directly instead of through the grid's context menu, so the tab
            // and the row selection are set first.
            Get<TabControl>(sync, "mTabControl").SelectedTab = Get<TabPage>(sync, page);
            Grid(sync, page).Rows[0].Selected = true;
            sync.OnCommand(new CommandContext(new EditReassignLinkCommand()));
            return true;
        }

        [Fact]
        public void RelinkingALinkedTopicAgainShowsTheCommunityTopicItFreed()
        {
            Run(() =>
            {
                // toc is a topic to add, while first and second are topics to delete. Relinking
                // toc to Install and then to Upgrade should pair toc with Upgrade and return
                // Install to the removals.
                var toc = new LiveHelpSyncTopic { Title = "Setup", Link = "/Setup.htm", Action = SyncAction.AddTopic };
                var first = new LiveHelpSyncTopic { Title = "Install", Link = "/Install.htm", Action = SyncAction.DeleteTopic };
                var second = new LiveHelpSyncTopic { Title = "Upgrade", Link = "/Upgrade.htm", Action = SyncAction.DeleteTopic };
                using (var sync = new LiveHelpSyncDialog { SyncTopics = new List<LiveHelpSyncTopic> { toc, first, second } })
                {
                    object[] removing = null;
                    Play(() => sync.Visible,
                        () => Relink(sync, "mAddingPage"),
                        () => PickLink("Install"),
                        () => Top<LiveHelpReassignLinkDialog>() == null && Relink(sync, "mUpdatingPage"),
                        () => PickLink("Upgrade"),
                        () => Top<LiveHelpReassignLinkDialog>() == null,
                        () => { removing = Grid(sync, "mRemovingPage").Rows.Cast<DataGridViewRow>().Select(r => r.Tag).ToArray(); return true; },
                        CloseWhenIdle(sync));
                    sync.Run(null);
                    // Trace: toc ends as SyncTopic with OriginalTopic second, and only first
                    // remains tagged for removal, so the earlier pairing with Install was undone.
                    Assert.Equal(SyncAction.SyncTopic, toc.Action);
                    Assert.Same(second, toc.OriginalTopic);
                    Assert.Equal(new object[] { first }, removing);
                }
            });
        }

        [Fact]
        public void ManageAddsCommunitiesRefusesDuplicatesAndOkMakesTheNewOneTheKey()
        {
            Run(() =>
            {
                using (var server = Server(out string url))
                {
                    // Activated is set on the server's Pulse configuration before the page
                    // connects to it.
                    server.PulseConfiguration.SetAttributeValue("Activated", "true");
                    string[] rows = null;
                    string key = null;
                    OpenServer(url + "/pulse",
                        p => LogIn("author", "author-pass"),
                        p => Get<ComboBox>(p, "mCommunityList").Items.Count == 3,
                        p => { Click(p, "mManageCommunity"); return true; },
                        p => Top<LiveHelpManageCommunities>() != null,
                        p => { Click(Top<LiveHelpManageCommunities>(), "mAdd"); return true; },
                        p => EditCommunity("Support", ""),
                        p => Said("A system with the name 'Support' already exists. Please enter a unique name."),
                        p => { Click(Top<LiveHelpManageCommunities>(), "mAdd"); return true; },
                        p => EditCommunity("Release 2", "http://127.0.0.1/help/r2"),
                        p => Rows(Top<LiveHelpManageCommunities>()).Length == 3,
                        p => { rows = Rows(Top<LiveHelpManageCommunities>()); Click(Top<LiveHelpManageCommunities>(), "mOk"); return true; },
                        p => Top<LiveHelpManageCommunities>() == null,
                        p => { key = Text(p, "sync_attribute_LiveHelpKey"); return true; });
                    Assert.Contains("Release 2|http://127.0.0.1/help/r2", rows);
                    Assert.Equal(Community(url, "Release 2").GetAttribute("Key"), key);
                }
            });
        }

        [Fact]
        public void ManageEditsAndDeletesAfterConfirmation()
        {
            Run(() =>
            {
                using (var server = Server(out string url))
                {
                    var client = new Service.FeedbackExplorer.Client.ServiceClient(url + "/pulse");
                    // The dialog is built directly from the server's communities document with
                    // Support's key as the selection, so mEdit acts on Support.
                    using (var dialog = new LiveHelpManageCommunities
                    {
                        ServiceUrl = url + "/pulse", Document = client.GetCommunities("author", "author-pass"),
                        Username = "author", Password = "author-pass", ServerVersion = 6,
                        SelectedCommunity = Community(url, "Support").GetAttribute("Key")
                    })
                    {
                        string[] edited = null;
                        Play(() => dialog.Visible,
                            () => { Click(dialog, "mEdit"); return true; },
                            () => EditCommunity("Support Desk", "http://127.0.0.1/help/desk"),
                            () => (edited = Rows(dialog)).Contains("Support Desk|http://127.0.0.1/help/desk"),
                            () => { Answer = false; Click(dialog, "mDelete"); return true; },
                            () => { Answer = true; Click(dialog, "mDelete"); return true; },
                            () => Rows(dialog).Length == 1,
                            CloseWhenIdle(dialog));
                        dialog.Run(null);
                        Assert.Equal(2, Messages.Count(m => m.StartsWith("Deleting this community")));
                        Assert.Null(Community(url, "Support"));
                        Assert.Equal(new[] { "Product Help|http://127.0.0.1/help/product" }, Rows(dialog));
                    }
                }
            });
        }

        [Fact]
        public void RemapSendsAddsDeletesTitlesAndReassignedLinksThenIsUpToDate()
        {
            Run(() =>
            {
                using (var server = Server(out string url))
                {
                    server.PulseConfiguration.SetAttributeValue("Activated", "true");
                    string[] tabs = null, afterReassign = null;
                    OpenServer(url + "/pulse",
                        p => LogIn("author", "author-pass"),
                        p => Get<ComboBox>(p, "mCommunityList").Items.Count == 3,
                        p => { Choose(p, Get<ComboBox>(p, "mCommunityList"), i => i.Label == "Product Help"); return true; },
                        p => Settled(p) && Get<Button>(p, "mSyncCommunity").Enabled,
                        p => { Click(p, "mSyncCommunity"); return true; },
                        p => Top<LiveHelpSyncDialog>() != null,
                        p =>
                        {
                            var sync = Top<LiveHelpSyncDialog>();
                            tabs = Get<TabControl>(sync, "mTabControl").TabPages.Cast<TabPage>().Select(t => t.Text).ToArray();
                            var grid = Grid(sync, "mAddingPage");
                            // The row is found by topic title rather than position, and its first
                            // cell's rectangle gives the point to click.
                            int row = grid.Rows.Cast<DataGridViewRow>().First(r => ((LiveHelpSyncTopic)r.Tag).Title == "Troubleshooting").Index;
                            var cell = grid.GetCellDisplayRectangle(0, row, false);
                            // Control.OnMouseDown is protected, so it is invoked by reflection
                            // with a right-button press two pixels inside the cell, as a
                            // right-click on that row would raise it. The grid's context menu must
                            // then hold exactly one item, which is clicked.
                            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                                .Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Right, 1, cell.X + 2, cell.Y + 2, 0) });
                            grid.ContextMenuStrip.Items.Cast<ToolStripItem>().Single().PerformClick();
                            return true;
                        },
                        p => PickLink("Old Release Notes"),
                        p => Top<LiveHelpReassignLinkDialog>() == null,
                        p =>
                        {
                            var sync = Top<LiveHelpSyncDialog>();
                            afterReassign = Get<TabControl>(sync, "mTabControl").TabPages.Cast<TabPage>().Select(t => t.Text).ToArray();
                            Click(sync, "mOK");
                            return true;
                        },
                        p => Said("Community Updated"),
                        p => { Click(p, "mSyncCommunity"); return true; },
                        p => Said("The community is up to date."));
                    // Trace of the tab counts: reassigning the new topic Troubleshooting to the
                    // removal Old Release Notes moves one topic from New to Update and empties
                    // Remove, turning 2/1/1/1 into 1/0/2/1. Exclude is untouched.
                    Assert.Equal(new[] { "New Topics: (2)", "Remove Topics: (1)", "Update Topics: (1)", "Exclude Topics: (1)" }, tabs);
                    Assert.Equal(new[] { "New Topics: (1)", "Remove Topics: (0)", "Update Topics: (2)", "Exclude Topics: (1)" }, afterReassign);
                    // After the sync, the server's sorted Title|Link pairs for Product Help must
                    // equal those in the .toc file beside the target.
                    var topics = new Service.FeedbackExplorer.Client.ServiceClient(url + "/pulse").GetCommunityTopics(Community(url, "Product Help").GetAttribute("Key"))
                        .DocumentElement.ChildNodes.Cast<System.Xml.XmlElement>().Select(t => t.GetAttribute("Title") + "|" + t.GetAttribute("Link")).OrderBy(t => t);
                    // A missing attribute casts to a null string, which the concatenation joins as
                    // empty text.
                    var toc = XElement.Load(TargetFile.Replace(".target", ".toc")).Elements().Select(t => (string)t.Attribute("Title") + "|" + (string)t.Attribute("Link")).OrderBy(t => t);
                    Assert.Equal(toc, topics);
                    Assert.True(Said("Community Updated"));
                }
            });
        }
    }
}
