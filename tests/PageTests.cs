/*
 * Checks the analytics page of the target editor. The tests cover which providers its type combo
 * offers and which group each provider shows. An HtmlHelp target saved with MadCloud should drop
 * that provider and fall back to None. OK is refused while a Pulse server is empty, and the chosen
 * provider is written to the target file. ResetAnalyticsValues is checked per target type.
 * Providers reads the combo's item values in list order.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.LiveHelpFlareIntegrationKit;
using Xunit;
using static LiveHelp.Tests.Ui;

namespace LiveHelp.Tests
{
    public class PageTests
    {
        static string[] Providers(LiveHelpTargetDialogPage page) =>
            Get<ComboBox>(page, "sync_attribute_LiveHelpType").Items.Cast<DialogItem>().Select(i => i.Value.ToString()).ToArray();

        [Fact]
        public void PageOpensWithThreeProvidersEachShowingItsGroups()
        {
            Run(() =>
            {
                var editor = Editor();
                editor.Show();
                Dialog root = editor.CreateAnalyticsDialog(out LiveHelpTargetDialogPage page);
                // Each flag starts at the opposite of its asserted value, so a step that never ran
                // fails the test.
                bool pulseServerBox = false, pulseCloudPanel = true, cloudPanel = false, cloudServerBox = true;
                Play(() => page.Visible,
                    () => { ChooseProvider(page, LiveHelpServerType.PulseOrFeedback); return true; },
                    () => { pulseServerBox = Get<GroupBox>(page, "mServerBox").Visible; pulseCloudPanel = Get<Control>(page, "mCentralPanel").Visible; return true; },
                    () => { ChooseProvider(page, LiveHelpServerType.MadCloud); return true; },
                    () => { cloudPanel = Get<Control>(page, "mCentralPanel").Visible; cloudServerBox = Get<GroupBox>(page, "mServerBox").Visible; return true; },
                    CloseWhenIdle(root));
                root.Run(editor);
                // Order is checked too: None, then MadCloud, then PulseOrFeedback.
                Assert.Equal(new[] { "None", "MadCloud", "PulseOrFeedback" }, Providers(page));
                Assert.True(pulseServerBox);
                Assert.False(pulseCloudPanel);
                Assert.True(cloudPanel);
                Assert.False(cloudServerBox);
            });
        }

        [Fact]
        public void ChmTargetLosesTheCloudProviderAndLeavesIt()
        {
            Run(() =>
            {
                // An HtmlHelp target saved with MadCloud: the page leaves MadCloud out of the list
                // and its selection becomes None.
                var editor = Editor("Type=\"HtmlHelp\" LiveHelpType=\"MadCloud\"");
                editor.Show();
                Dialog root = editor.CreateAnalyticsDialog(out LiveHelpTargetDialogPage page);
                Play(() => page.Visible, CloseWhenIdle(root));
                root.Run(editor);
                Assert.Equal(new[] { "None", "PulseOrFeedback" }, Providers(page));
                Assert.Equal(LiveHelpServerType.None, page.AnalyticsServer);
            });
        }

        [Fact]
        public void NoProviderAndOkWriteTheTargetAttributes()
        {
            Run(() =>
            {
                var editor = Editor("Type=\"HTML5\" LiveHelpType=\"PulseOrFeedback\" LiveHelpServer=\"\"");
                editor.Show();
                // Waits until the dialog on top holds the provider combo before pressing OK.
                Play(() => Top<Dialog>() != null && Top<Dialog>().Controls.Find("sync_attribute_LiveHelpType", true).Length == 1,
                    () => { Click(Top<Dialog>(), "mOK"); return true; },
                    () => Said("Server must not be empty"),
                    () => { var root = Top<Dialog>(); ChooseProvider((LiveHelpTargetDialogPage)Get<ComboBox>(root, "sync_attribute_LiveHelpType").FindForm(), LiveHelpServerType.None); Click(root, "mOK"); return true; });
                Assert.Equal(DialogResult.OK, editor.EditAnalytics());
                XmlDocument target = new XmlDocument();
                target.Load(TargetFile);
                Assert.Equal("None", target.DocumentElement.GetAttribute("LiveHelpType"));
            });
        }

        [Fact]
        public void ResetAnalyticsValuesResetsOnlyForChmOrWebHelpTargets()
        {
            Run(() =>
            {
                // HTML5 keeps PulseOrFeedback after the reset while WebHelp drops to None. Each
                // pass builds its own editor and page.
                foreach (var (type, expected) in new[] { ("HTML5", LiveHelpServerType.PulseOrFeedback), ("WebHelp", LiveHelpServerType.None) })
                {
                    var editor = Editor("Type=\"" + type + "\" LiveHelpType=\"PulseOrFeedback\"");
                    editor.Show();
                    Dialog root = editor.CreateAnalyticsDialog(out LiveHelpTargetDialogPage page);
                    // ResetAnalyticsValues is reached through ITargetFileAnalyticsProvider, which
                    // the page implements.
                    Play(() => page.Visible, () => { ((ITargetFileAnalyticsProvider)page).ResetAnalyticsValues(); return true; }, CloseWhenIdle(root));
                    root.Run(editor);
                    Assert.Equal(expected, page.AnalyticsServer);
                }
            });
        }
    }
}
