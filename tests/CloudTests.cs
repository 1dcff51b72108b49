/*
 * Drives the analytics page of the target editor against the cloud service resolved from the
 * shared container. Play step lists click buttons and fill the key-name dialog. After the dialog
 * closes, each test checks the keys the service stored, the messages shown or the saved target
 * file. The Cloud property casts whatever is registered for IMadCloudProvider.
 * AFailedKeyDownloadIsReported swaps that registration for UnreachableCloud, whose keys request
 * always fails. Keys are only ever read for licence 1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.CloudApiKit.Helpers;
using TELTATRO.CloudApiKit.Interfaces;
using TELTATRO.CloudApiKit.Models.Analytics;
using TELTATRO.CloudApiKit.Models.License;
using TELTATRO.CloudApiKit.StandIn;
using TELTATRO.LiveHelpFlareIntegrationKit;
using Xunit;
using static LiveHelp.Tests.PulseTests;
using static LiveHelp.Tests.Ui;

namespace LiveHelp.Tests
{
    public class CloudTests
    {
        /// <summary>
        /// The cast throws InvalidCastException unless the registered IMadCloudProvider derives
        /// from CloudServiceStandIn; UnreachableCloud does.
        /// </summary>
        static CloudServiceStandIn Cloud => (CloudServiceStandIn)TorbeTraContainer.Shared.Resolve<IMadCloudProvider>();

        /// <summary>
        /// Returns false, doing nothing, when no EditAnalytics key-name dialog is on top yet, so
        /// the step reads as not done; otherwise it fills both fields and presses mOK, whether or
        /// not the dialog then accepts them.
        /// </summary>
        static bool EnterKey(string name, string description)
        {
            var dialog = Top<EnterAnalyticsKeyNameDialog>();
            if (dialog == null)
            {
                return false;
            }
            dialog.KeyName = name;
            dialog.Description = description;
            Click(dialog, "mOK");
            return true;
        }

        /// <summary>The cloud stand-in with its keys request failing, as when the service cannot be reached.</summary>
        class UnreachableCloud : CloudServiceStandIn, IMadCloudProvider
        {
            /// <summary>
            /// Because the class lists IMadCloudProvider again, it re-implements that interface, so
            /// calls made through IMadCloudProvider reach this hiding method; calls through a
            /// CloudServiceStandIn reference, as the Cloud property makes, still reach the base
            /// method. The task is returned already faulted.
            /// </summary>
            public new Task<List<AnalyticsKeyBaseModel>> GetAnalyticsKeysAsync(int licenseId) =>
                Task.FromException<List<AnalyticsKeyBaseModel>>(new System.Net.WebException("The service cannot be reached."));
        }

        /// <summary>
        /// Null when nothing is selected or the selected item is not a DialogItem holding a string.
        /// </summary>
        static string Selected(Control page) => ((Get<ComboBox>(page, "sync_attribute_OutputAnalyticsKey").SelectedItem as DialogItem)?.Value as string);

        [Fact]
        public void CloudLoginCreatesAndEditsKeysRefusesAnInactiveLicenceAndLogsOut()
        {
            Run(() =>
            {
                var editor = Editor();
                editor.Show();
                Dialog root = editor.CreateAnalyticsDialog(out LiveHelpTargetDialogPage page);
                // Results are captured inside the steps and asserted only after root.Run returns.
                // itemsAfterLogout starts at -1 so that a logout step that never ran cannot pass
                // as an empty list.
                string licence = null, created = null, editName = null, afterLogout = null;
                var printed = new StringWriter();
                int itemsAfterLogout = -1;
                Play(() => page.Visible,
                    () => { ChooseProvider(page, LiveHelpServerType.MadCloud); return true; },
                    () => Settled(page) && (licence = Text(page, "mOutputAnalyticsLicense")) != "",
                    () => { Click(page, "mCentralCreateKey"); return true; },
                    () => EnterKey("Docs", "The documentation site"),
                    () => Settled(page) && (created = Selected(page)) != null,
                    () => { Click(page, "mCentralCreateKey"); return true; },
                    () => EnterKey("Docs", "again"),
                    () => Said("A key with the name Docs already exists. Try a new name."),
                    () => { Click(page, "mCentralEditKey"); return true; },
                    () => { editName = Top<EnterAnalyticsKeyNameDialog>()?.KeyName; return EnterKey("Docs v2", "Renamed"); },
                    () => Settled(page),
                    () =>
                    {
                        // Console output goes to the StringWriter only around the Manage Keys
                        // click, so the asserted text is just what that click prints; the original
                        // writer is restored before OK is pressed.
                        TextWriter original = Console.Out;
                        Console.SetOut(printed);
                        Click(page, "mCentralManageKeys");
                        Console.SetOut(original);
                        Click(root, "mOK");
                        return true;
                    },
                    () => Said("license is inactive."),
                    () => { Click(page, "mCentralLogout"); return true; },
                    () =>
                    {
                        afterLogout = Text(page, "mOutputAnalyticsLicense");
                        itemsAfterLogout = Get<ComboBox>(page, "sync_attribute_OutputAnalyticsKey").Items.Count;
                        return true;
                    },
                    CloseWhenIdle(root));
                root.Run(editor);
                // Keys are read back from the service after the dialog has closed. Single requires
                // that the refused duplicate added nothing, and the stored name and description
                // show the edit's result.
                var keys = Cloud.GetAnalyticsKeysAsync(1).Result;
                Assert.StartsWith("Local licence", licence);
                Assert.Equal(keys.Single().OutputKey.ToString(), created);
                Assert.Equal("Docs", editName);
                Assert.Equal("Docs v2|Renamed", keys[0].Name + "|" + keys[0].Description);
                Assert.Equal(1, Messages.Count(m => m.Contains("already exists")));
                // Trim removes surrounding whitespace such as the trailing newline of a printed
                // line.
                Assert.Equal("Analytics page: http://localhost/licenses/1/analytics", printed.ToString().Trim());
                Assert.Equal("", afterLogout);
                Assert.Equal(0, itemsAfterLogout);
                Assert.False(Cloud.IsLoggedIn);
            });
        }

        [Fact]
        public void AFailedKeyDownloadIsReported()
        {
            Run(() =>
            {
                var editor = Editor();
                // One instance is registered under both provider interfaces before the page opens,
                // so the keys request fails whichever interface the page resolves.
                var cloud = new UnreachableCloud();
                TorbeTraContainer.Shared.Register<IMadCloudServiceProvider>(cloud);
                TorbeTraContainer.Shared.Register<IMadCloudProvider>(cloud);
                editor.Show();
                Dialog root = editor.CreateAnalyticsDialog(out LiveHelpTargetDialogPage page);
                Play(() => page.Visible,
                    () => { ChooseProvider(page, LiveHelpServerType.MadCloud); return true; },
                    () => Said("Unable to get Flare Online Data - "),
                    CloseWhenIdle(root));
                root.Run(editor);
                // The message list joined with slashes is the failure text, so a failing run shows
                // what was said instead.
                Assert.True(Said("Unable to get Flare Online Data - "), string.Join(" / ", Messages));
            });
        }

        [Fact]
        public void ActiveLicenceReselectsTheSavedKeyAndOkWritesIt()
        {
            Run(() =>
            {
                // Starts from a cloud target with an empty saved key; the attribute is overwritten
                // below once the key exists.
                var editor = Editor("Type=\"HTML5\" LiveHelpType=\"MadCloud\" OutputAnalyticsKey=\"\"");
                // Two keys are created on licence 1, so the page has more than one key to choose
                // from when it reselects.
                Guid saved = Cloud.CreateAnalyticsKeyAsync(1, "Saved", "").Result.OutputKey;
                Cloud.CreateAnalyticsKeyAsync(1, "Other", "").Wait();
                editor.Document.DocumentElement.SetAttribute("OutputAnalyticsKey", saved.ToString());
                editor.Show();
                string reselected = null;
                // Waits until the page is on top, has settled and has loaded the licence. The
                // licence is marked Active before OK to avoid the inactive-licence refusal that
                // the first test expects.
                Play(() => Top<LiveHelpTargetDialogPage>() != null && Settled(Top<LiveHelpTargetDialogPage>()) && Cloud.MadCloudModel.License != null,
                    () =>
                    {
                        reselected = Selected(Top<LiveHelpTargetDialogPage>());
                        Cloud.MadCloudModel.License.LicenseActivationStatus = LicenseActivationType.Active;
                        Click(Top<Dialog>(), "mOK");
                        return true;
                    });
                // EditAnalytics shows the dialog modally. The steps above run while it is open and
                // press its OK. The target file on disk is then read to see what was written.
                Assert.Equal(DialogResult.OK, editor.EditAnalytics());
                XmlDocument target = new XmlDocument();
                target.Load(TargetFile);
                Assert.Equal(saved.ToString(), reselected);
                Assert.Equal(saved.ToString(), target.DocumentElement.GetAttribute("OutputAnalyticsKey"));
                Assert.Equal("MadCloud", target.DocumentElement.GetAttribute("LiveHelpType"));
            });
        }
    }
}
