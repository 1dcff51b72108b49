/*
 * Drives a settings page that picks an analytics provider for an output target and configures it:
 * none, a MadCloud license with analytics keys, or a PulseOrFeedback server reached by URL and
 * key. The provider combo box decides which group boxes OnUpdateUI shows, and which branch
 * OnDialogActivated, OnValidateInput and the click handlers follow. For a server, StartDownload
 * starts a GetTargetCustomBackgroundWorker, and OnItemWorkerCompleted reads the returned version
 * to build either the community view or the feedback view, recording the result in mViewState. For
 * MadCloud, DownloadCentralData fills per-license permission and key caches. The key combo box,
 * its owner-drawn items and the create, edit and delete calls all read those caches. Network calls
 * run as ThreadProgressDialog background jobs whose results or exceptions are captured in locals
 * and handled after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LiveHelpCommonKit;
using TELTATRO.LiveHelpKeyGeneratorKit;
using TELTATRO.XmlKit;
using Service.FeedbackExplorer.Client;
using TELTATRO.CloudApiKit.Helpers;
using TELTATRO.CloudApiKit.Models.License;
using TELTATRO.CloudApiKit.Interfaces;
using System.Threading.Tasks;
using TELTATRO.CloudApiKit.Models.User;
using TELTATRO.CloudApiKit.Domain;
using TELTATRO.CloudApiKit.Models.Analytics;
using TELTATRO.CloudApiKit.Models.Permissions;

namespace TELTATRO.LiveHelpFlareIntegrationKit
{
    /// <summary>
    /// Page whose choices live in the sync_attribute_ controls and which reacts to clicks,
    /// selection changes and worker completion through the Dialog overrides below. mViewState,
    /// mSavedKey and mSavedServer carry state from one of those callbacks to the next.
    /// </summary>
    public class LiveHelpTargetDialogPage : Dialog, ITargetFileAnalyticsProvider
    {
        /// <summary>
        /// Chooses the branch ManageKeys takes. Create and Edit open a name dialog. Delete removes
        /// the selected key on the server and from the cache. Manage opens the provider's analytics
        /// page for the license.
        /// </summary>
        public enum ManageKeysOption
        {
            Create,
            Edit,
            Delete,
            Manage,
        }

        /// <summary>
        /// Returns the analytics server that is selected in the user interface. If no analytics type is selected, will default to no server.
        /// </summary>
        public LiveHelpServerType AnalyticsServer
        {
            get
            {
                // The items are the DialogItems added by AddLiveHelpTypes, whose Value is a
                // LiveHelpServerType. A null selection, such as before the list is filled, reads
                // as None, which OnUpdateUI and OnValidateInput both treat as no provider.
                DialogItem item = sync_attribute_LiveHelpType.SelectedItem as DialogItem;
                if (item == null)
                {
                    return LiveHelpServerType.None;
                }
                return (LiveHelpServerType)item.Value;
            }
        }

        /// <summary>
        /// Key and server text last seen by OnUpdateUI or last used for a download. OnUpdateUI
        /// compares the controls against these to start one download per changed value.
        /// DownloadServerTopics and SyncCommunityTopics build their service URL from them rather
        /// than from the controls.
        /// </summary>
        string mSavedKey;
        string mSavedServer;

        /// <summary>
        /// Stores the current state of the user interface to show the correct form groups to the user.
        /// </summary>
        ServerView mViewState;

        /// <summary>
        /// Stores the communities from the server.
        /// </summary>
        XmlDocument mCommunitiesDoc;

        /// <summary>
        /// Stores values that indicate any features that can be used.
        /// </summary>
        bool mAllowManagement = false;
        /// <summary>
        /// Set only after SetupPulseView has fetched communities with working credentials, and
        /// cleared by ForgetLogin. In OnUpdateUI it gates the login buttons, the community list and
        /// the remap and manage buttons.
        /// </summary>
        bool mIsLoginValid = false;

        /// <summary>
        /// Stores the url used to connect to the server.
        /// </summary>
        IUrl mServerUrl;

        /// <summary>
        /// Version reported by the last completed GetTargetCustomBackgroundWorker, passed on to
        /// LiveHelpManageCommunities as its ServerVersion.
        /// </summary>
        int mServerVersion;
        /// <summary>
        /// Maximum length of a drawn key name or description, counting the '...' suffix. A
        /// 50-character name becomes its first 42 characters plus '...', 45 in all, while a
        /// 45-character name is left as is.
        /// </summary>
        const int smTruncateStringLength = 45;

        /// <summary>
        /// Built from the downloaded document in SetPulseCurrentConfiguration. Null means no
        /// configuration: OnUpdateUI then keeps the remap and manage buttons disabled, and
        /// OnValidateInput skips the license checks.
        /// </summary>
        PulseConfigurationWrapper mPulseConfiguration;

        /// <summary>
        /// Bold font for key names and italic font for the empty placeholder. Both are created from
        /// the key combo box font in OnDialogInit and used only by its owner-draw handler.
        /// </summary>
        Font mCentralKeyFont;
        Font mCentralKeyNoItemsFont;
        Brush mCentralKeyBrush;
        ToolTip mOutputAnalyticsKeyToolTip;
        /// <summary>
        /// Backing fields for the lazily resolved CentralProvider and MadCloudProvider properties.
        /// </summary>
        IMadCloudServiceProvider centralProvider;
        IMadCloudProvider madCloudProvider;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox sync_attribute_LiveHelpKey;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox sync_attribute_LiveHelpServer;
        private System.Windows.Forms.Button mPurchase;
        private System.Windows.Forms.Button mOpenAdmin;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.GroupBox mCommentBox;
        private System.Windows.Forms.GroupBox mServerBox;
        private System.Windows.Forms.Label mCurrentConfiguration;
        private System.Windows.Forms.Button mRefresh;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox mLicenseBox;
        private System.Windows.Forms.Label mDownloadingInformation;
        private System.Windows.Forms.GroupBox mCommunityBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox mCommunityList;
        private System.Windows.Forms.Button mManageCommunity;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox mCurrentLogin;
        private System.Windows.Forms.GroupBox mLoginBox;
        private System.Windows.Forms.Button mForgetLogin;
        private System.Windows.Forms.Button mLogin;
        private System.Windows.Forms.Button mSyncCommunity;
        private System.Windows.Forms.GroupBox mPulseConfigurationGroup;
        private System.Windows.Forms.Button mRefreshPulseConfiguration;
        private System.Windows.Forms.Label mPulseCurrentConfiguration;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel9;
        private System.Windows.Forms.TableLayoutPanel mAnalyticsTypePanel;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.FlowLayoutPanel mAnalyticsOptions;
        private System.Windows.Forms.ComboBox sync_attribute_LiveHelpType;
        private System.Windows.Forms.FlowLayoutPanel mCentralPanel;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox mOutputAnalyticsLicense;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.FlowLayoutPanel mCentralKeyManagementPanel;
        private System.Windows.Forms.ComboBox sync_attribute_OutputAnalyticsKey;
        private System.Windows.Forms.Button mCentralEditKey;
        private System.Windows.Forms.FlowLayoutPanel mCentralServerPanel;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox sync_attribute_OutputAnalyticsServer;
        private System.Windows.Forms.Button mCentralCreateKey;
        private System.Windows.Forms.Button mCentralManageKeys;
        private System.Windows.Forms.Button mCentralLogin;
        private System.Windows.Forms.Button mCentralLogout;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.FlowLayoutPanel mCentralKeysOptionsPanel;

        /// <summary>
        /// Resolved from the shared container on first use and kept. Because ??= assigns only when
        /// the field is null, a null result is resolved again on the next read.
        /// </summary>
        public IMadCloudServiceProvider CentralProvider => centralProvider ??= TorbeTraContainer.Shared.Resolve<IMadCloudServiceProvider>();

        public IMadCloudProvider MadCloudProvider => madCloudProvider ??= TorbeTraContainer.Shared.Resolve<IMadCloudProvider>();

        /// <summary>
        /// True only when a cloud provider exists, MadCloud is the selected provider and no license
        /// has cached keys yet. LogoutCentralAsync empties the key cache, so after a logout the
        /// next activation or provider change downloads again.
        /// </summary>
        public bool ShouldDownloadCentralData => CentralProvider?.MadCloudProvider != null
            && this.AnalyticsServer == LiveHelpServerType.MadCloud
            && this.mCentralAnalyticsKeyCache.Count == 0;

        /// <summary>
        /// License the cloud model currently holds, or null when the provider, its model or the
        /// license is missing. Every key lookup below starts from this license's Id.
        /// </summary>
        private LicenseSimpleModel CentralLicense => MadCloudProvider?.MadCloudModel?.License;

        /// <summary>
        /// Both caches are keyed by license Id. DownloadCentralData replaces them wholesale after a
        /// successful download, CreateAnalyticsKey may add an empty list for a license, and
        /// LogoutCentralAsync empties them.
        /// </summary>
        private Dictionary<int, UserPermissions> mCentralLicensePermissionCache = new Dictionary<int, UserPermissions>();
        private Dictionary<int, List<AnalyticsKeyBaseModel>> mCentralAnalyticsKeyCache = new Dictionary<int, List<AnalyticsKeyBaseModel>>();
        /// <summary>
        /// Only builds the controls. The fonts, brush, tool tip, owner-draw hooks and provider list
        /// are set up later in OnDialogInit, which skips all of that in preview mode.
        /// </summary>
        public LiveHelpTargetDialogPage()
        {
            InitializeComponent();
        }

        public override void InitLocalizedStrings()
        {
            base.InitLocalizedStrings();
            label1.Text = S.Get(11, "Feedback Service License Key:");
            mPurchase.Text = S.Get(12, "Purchase Key...");
            mOpenAdmin.Text = S.Get(13, "Configure with Feedback Explorer Application");
            label8.Text = S.Get(84, "URL:");
            mCommentBox.Text = S.Get(16, "Current Configuration");
            mRefresh.Text = SharedStrings.Refresh;
            mServerBox.Text = S.Get(61, "Server");
            mLicenseBox.Text = S.Get(18, "License");
            mCommunityBox.Text = S.Get(62, "Community");
            mManageCommunity.Text = S.Get(63, "Manage");
            label3.Text = S.Get(64, "Communities:");
            label4.Text = S.Get(65, "Current User");
            mLoginBox.Text = S.Get(85, "Community Login");
            mForgetLogin.Text = S.Get(86, "Logout");
            mLogin.Text = S.Get(87, "Login");
            mSyncCommunity.Text = S.Get(88, "Remap Topics");
            mPulseConfigurationGroup.Text = S.Get(115, "Current Pulse Configuration");
            mRefreshPulseConfiguration.Text = SharedStrings.Refresh;
            label2.Text = S.Get(120, "If your server supports secure transactions (SSL), make sure to include https:// in front of the URL. For example, https://myserver.mycompany.com.");
            label5.Text = S.Get(165, "Provider:");
            mCentralLogout.Text = S.Get(166, "Logout");
            mCentralLogin.Text = S.Get(167, "Login");
            label9.Text = S.Get(168, "Flare Online Api Url:");
            label6.Text = S.Get(169, "Flare Online License:");
            label7.Text = S.Get(170, "Key:");
            mCentralCreateKey.Text = SharedStrings.DialogCreate;
            mCentralEditKey.Text = SharedStrings.Edit;
            mCentralManageKeys.Text = S.Get(171, "Manage Keys");
            Text = S.Get(180, "Analytics");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
                // The brush, fonts and tooltip created in OnDialogInit are disposed here together
                // with the designer components.
                mCentralKeyBrush?.Dispose();
                mOutputAnalyticsKeyToolTip?.Dispose();
                mCentralKeyFont?.Dispose();
                mCentralKeyNoItemsFont?.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnAcceptInput(EventArgs e)
        {
            base.OnAcceptInput(e);
        }

        /// <summary>
        /// Each handled button returns true after its action. Unmatched controls go to the base
        /// class, and so does every click in preview mode. mCentralLogout is not handled here; it
        /// is handled in OnControlClickedAsync.
        /// </summary>
        protected override bool OnControlClicked(Control c)
        {
            if (PreviewMode)
            {
                return base.OnControlClicked(c);
            }

            if (c == mPurchase)
            {
                // Purchase flow. The EULA dialog receives the purchased license, and on OK its
                // FeedbackKey is written into the key box. Cancelling either dialog leaves the key
                // as it was.
                using (PurchaseLicenseDialog purchase = new PurchaseLicenseDialog())
                {
                    if (purchase.Run(this) == DialogResult.Cancel)
                    {
                        return true;
                    }

                    using (AcceptEulaDialog eula = new AcceptEulaDialog())
                    {
                        eula.FeedbackKey = purchase.License;
                        if (eula.Run(this) == DialogResult.OK)
                        {
                            // The direct assignment is bracketed by the InSetControl counter.
                            // RunOperation on the key box is called once the counter is back to
                            // its earlier value.
                            InSetControl++;
                            sync_attribute_LiveHelpKey.Text = eula.FeedbackKey;
                            InSetControl--;
                            RunOperation(sync_attribute_LiveHelpKey);
                        }
                    }
                }
                return true;
            }

            if (c == mRefresh)
            {
                // Re-reads the configuration for the current server and key.
                // mRefreshPulseConfiguration and the view refresh command take the same path.
                StartDownload();
                return true;
            }

            if (c == mOpenAdmin)
            {
                // The key is checked against the server host first. With prompt true, a failed
                // check goes to UA.ReportException and marks the key box, and nothing is launched.
                if (!VerifyKey(true))
                {
                    return true;
                }

                string projectName = RootDialog.PropertyBag.GetString("projectname");
                FeedbackExplorerClient.LaunchForKey(this, projectName, sync_attribute_LiveHelpKey.Text, sync_attribute_LiveHelpServer.Text);
                return true;
            }

            if (c == mManageCommunity)
            {
                ManageCommunity();
                return true;
            }

            if (c == mLogin)
            {
                Login();
                return true;
            }

            if (c == mForgetLogin)
            {
                ForgetLogin();
                return true;
            }

            if (c == mSyncCommunity)
            {
                SyncCommunity();
                return true;
            }

            if (c == mRefreshPulseConfiguration)
            {
                StartDownload();
                return true;
            }

            if (c == mCentralCreateKey)
            {
                ManageKeys(ManageKeysOption.Create);
                return true;
            }

            if (c == mCentralEditKey)
            {
                ManageKeys(ManageKeysOption.Edit);
                return true;
            }

            if (c == mCentralManageKeys)
            {
                ManageKeys(ManageKeysOption.Manage);
                return true;
            }

            if (c == mCentralLogin)
            {
                // The login button reuses DownloadCentralData, which signs in if needed and then
                // reloads the license data.
                DownloadCentralData();
                return true;
            }

            return base.OnControlClicked(c);
        }

        /// <summary>
        /// Logout awaits the provider's LogoutAsync, so it is routed through the async click
        /// override. Other controls fall through to the base.
        /// </summary>
        protected override async Task<bool> OnControlClickedAsync(Control c)
        {
            if (c == mCentralLogout)
            {
                await LogoutCentralAsync();
                return true;
            }

            return await base.OnControlClickedAsync(c);
        }

        /// <summary>
        /// Preview mode keeps the designer layout untouched. Otherwise the purchase button is taken
        /// off the page, the key combo box becomes owner-drawn with scaled 40-pixel rows holding
        /// two lines per item, and the provider list is filled.
        /// </summary>
        protected override void OnDialogInit(EventArgs e)
        {
            base.OnDialogInit(e);

            if (PreviewMode)
            {
                return;
            }

            // mPurchase is detached from its parent, so it is not shown on the page. OnUpdateUI
            // still sets its Enabled in the Feedback view.
            if(mPurchase.Parent != null)
            {
                mPurchase.Parent.Controls.Remove(mPurchase);
            }

            // OwnerDrawFixed routes every item through sync_attribute_OutputAnalyticsKey_DrawItem,
            // which splits each row into a name half and a description half. DropDown widens the
            // list to fit its items, and the hover, leave and close events drive the tool tip.
            sync_attribute_OutputAnalyticsKey.DrawMode = DrawMode.OwnerDrawFixed;
            sync_attribute_OutputAnalyticsKey.ItemHeight = DpiScaleHelper.GetScaledIntY(40);
            sync_attribute_OutputAnalyticsKey.DropDownHeight = DpiScaleHelper.GetScaledIntX(200);
            sync_attribute_OutputAnalyticsKey.DrawItem += sync_attribute_OutputAnalyticsKey_DrawItem;
            sync_attribute_OutputAnalyticsKey.DropDown += sync_attribute_OutputAnalyticsKey_DropDown;
            sync_attribute_OutputAnalyticsKey.DropDownClosed += sync_attribute_OutputAnalyticsKey_DropDownClosed;
            sync_attribute_OutputAnalyticsKey.MouseLeave += sync_attribute_OutputAnalyticsKey_MouseLeave;
            sync_attribute_OutputAnalyticsKey.MouseHover += sync_attribute_OutputAnalyticsKey_MouseHover;
            sync_attribute_OutputAnalyticsKey.Height = DpiScaleHelper.GetScaledIntY(40);
            mOutputAnalyticsKeyToolTip = new ToolTip();
            // These objects are created once here and released in Dispose.
            mCentralKeyFont = new Font(sync_attribute_OutputAnalyticsKey.Font, FontStyle.Bold);
            mCentralKeyNoItemsFont = new Font(sync_attribute_OutputAnalyticsKey.Font.FontFamily, 10, FontStyle.Italic);
            mCentralKeyBrush = new SolidBrush(sync_attribute_OutputAnalyticsKey.ForeColor);
            // Adds None, MadCloud and PulseOrFeedback in that order. OnDialogActivated relies on
            // this count of three to tell that MadCloud was removed.
            AddLiveHelpTypes();
        }

        protected override void OnDialogVisible(EventArgs e)
        {
            base.OnDialogVisible(e);
        }

        /// <summary>
        /// Recomputes enabled and visible state on every UI update. MadCloud shows mCentralPanel.
        /// PulseOrFeedback shows the server, license and configuration boxes, plus the login,
        /// community and Pulse configuration boxes in the Pulse or Login view only. In the
        /// PulseOrFeedback branch it also starts a download when the server or key text has
        /// changed.
        /// </summary>
        protected override void OnUpdateUI(Control c)
        {
            base.OnUpdateUI(c);

            LiveHelpServerType analyticsType = AnalyticsServer;
            bool state = analyticsType != LiveHelpServerType.None;

            mServerBox.Enabled = state;
            // The server combo box is only ever switched on here, never off. For the disabled
            // case, mServerBox.Enabled covers its contents.
            if (state && !sync_attribute_LiveHelpServer.Enabled)
            {
                sync_attribute_LiveHelpServer.Enabled = state;
            }

            mCommentBox.Enabled = state;
            // Refresh and the FeedbackExplorerClient launch both need a key, so both are disabled
            // while the key box is empty.
            mRefresh.Enabled = (sync_attribute_LiveHelpKey.Text != "");
            mOpenAdmin.Enabled = (sync_attribute_LiveHelpKey.Text != "");

            mCentralPanel.Visible = state && analyticsType == LiveHelpServerType.MadCloud;
            mCentralPanel.Enabled = state && analyticsType == LiveHelpServerType.MadCloud;

            mServerBox.Visible = state && analyticsType == LiveHelpServerType.PulseOrFeedback;
            mLicenseBox.Visible = state && analyticsType == LiveHelpServerType.PulseOrFeedback;
            mCommentBox.Visible = state && analyticsType == LiveHelpServerType.PulseOrFeedback;
            mLoginBox.Visible = state && analyticsType == LiveHelpServerType.PulseOrFeedback && (mViewState == ServerView.Pulse || mViewState == ServerView.Login);
            mCommunityBox.Visible = state && analyticsType == LiveHelpServerType.PulseOrFeedback && (mViewState == ServerView.Pulse || mViewState == ServerView.Login);
            mCommunityBox.Enabled = state && analyticsType == LiveHelpServerType.PulseOrFeedback && mViewState == ServerView.Pulse && mIsLoginValid;
            mPulseConfigurationGroup.Visible = state && analyticsType == LiveHelpServerType.PulseOrFeedback && (mViewState == ServerView.Pulse || mViewState == ServerView.Login);

            // Login and logout swap visibility with the sign-in state, and the API URL panel shows
            // only in debug mode. With no provider, all four central parts hide.
            if (MadCloudProvider != null)
            {
                mCentralLogin.Visible = !MadCloudProvider.IsLoggedIn;
                mCentralLogout.Visible = MadCloudProvider.IsLoggedIn;
                mCentralKeysOptionsPanel.Visible = CentralProvider.MadCloudProvider.IsLoggedIn;
                mCentralServerPanel.Visible = GlobalVariables.DebugMode;
            }
            else
            {
                mCentralLogin.Visible = false;
                mCentralLogout.Visible = false;
                mCentralServerPanel.Visible = false;
                mCentralKeysOptionsPanel.Visible = false;
            }

            // Creating, editing and managing keys need the CreateAnalyticsProfiles claim in the
            // cached permissions for the current license. With no cached entry, for example before
            // DownloadCentralData ran or when it got no permissions, all three stay disabled. Edit
            // also needs a selected key.
            if(analyticsType == LiveHelpServerType.MadCloud)
            {
                bool hasKeyCreatePermission = false;
                if (CentralLicense != null)
                {
                    int licenseId = CentralLicense.Id;
                    if(mCentralLicensePermissionCache.TryGetValue(licenseId, out UserPermissions permissions))
                    {
                        hasKeyCreatePermission = permissions.ContainsPermission(ClaimType.CreateAnalyticsProfiles.ToString());
                    }
                }

                mCentralCreateKey.Enabled = hasKeyCreatePermission;
                mCentralEditKey.Enabled = hasKeyCreatePermission && sync_attribute_OutputAnalyticsKey.SelectedItem != null;
                mCentralManageKeys.Enabled = hasKeyCreatePermission && CentralLicense != null;
            }
            else if(analyticsType == LiveHelpServerType.PulseOrFeedback)
            {
                string pulseServerUrl = sync_attribute_LiveHelpServer.Text;
                string liveHelpKey = sync_attribute_LiveHelpKey.Text;

                if (mSavedKey != liveHelpKey || mSavedServer != pulseServerUrl)
                {
                    int colonPos = pulseServerUrl.IndexOf(':');
                    if (!string.IsNullOrEmpty(pulseServerUrl))
                    {
                        if (colonPos == -1)
                        {
                            StartDownload();
                        }

                        if (colonPos >= 0 && pulseServerUrl.Length > colonPos + 1)
                        {
                            int port = -1;

                            int httpPos = pulseServerUrl.IndexOf("://");
                            if (httpPos == colonPos && pulseServerUrl.Length > httpPos + "://".Length
                                || int.TryParse(pulseServerUrl[colonPos + 1].ToString(), out port))
                            {
                                StartDownload();
                            }
                        }
                    }
                    else
                    {
                        // An empty server URL drops the view back to None, which hides the login,
                        // community and Pulse configuration boxes.
                        mViewState = ServerView.None;
                    }
                    mSavedServer = pulseServerUrl;
                }

                if (mSavedKey != liveHelpKey)
                {
                    mSavedKey = liveHelpKey;
                }

                if (mViewState == ServerView.Feedback)
                {
                    // In the Feedback view the key box accepts typing only once a server URL has
                    // been entered.
                    sync_attribute_LiveHelpKey.ReadOnly = string.IsNullOrEmpty(pulseServerUrl);
                    mPurchase.Enabled = false;
                }

                if (mViewState == ServerView.Pulse || mViewState == ServerView.Login)
                {
                    mLogin.Enabled = !mIsLoginValid;
                    mForgetLogin.Enabled = mIsLoginValid;
                    mCommunityList.Enabled = mIsLoginValid;
                }

                // Remap and Manage need a usable configuration. That means a trial whose
                // TrialStatus is false, or a subscription whose SubscriptionKeyStatus is false and
                // which is activated, or any other configuration that is activated. Without a
                // downloaded configuration both buttons stay disabled.
                bool enablePulseControls;
                if (mPulseConfiguration != null)
                {
                    if (mPulseConfiguration.IsInTrial)
                    {
                        enablePulseControls = !mPulseConfiguration.TrialStatus;
                    }
                    else if (mPulseConfiguration.IsSubscriptionType)
                    {
                        enablePulseControls = !mPulseConfiguration.SubscriptionKeyStatus && mPulseConfiguration.ActivationStatus;
                    }
                    else
                    {
                        enablePulseControls = mPulseConfiguration.ActivationStatus;
                    }
                }
                else
                {
                    enablePulseControls = false;
                }

                mSyncCommunity.Enabled = (!string.IsNullOrEmpty(liveHelpKey) && mIsLoginValid) && enablePulseControls;
                mManageCommunity.Enabled = (mIsLoginValid && mAllowManagement) && enablePulseControls;
                // The MadCloud key buttons and API URL panel never apply to a PulseOrFeedback
                // server, so they are forced off here.
                mCentralCreateKey.Enabled = false;
                mCentralEditKey.Enabled = false;
                mCentralManageKeys.Enabled = false;
                mCentralServerPanel.Visible = false;
            }
        }
        /// <summary>
        /// Downloads the current target files for the TorbeTra Feedback Server.
        /// </summary>
        protected void StartDownload()
        {
            // The path is chosen from the URL alone: a Pulse URL downloads with whatever key is
            // present, while any other URL goes through the key and view-state checks.
            // StopItemProgress runs on the status label before either path may start a new worker
            // on that label.
            StopItemProgress(mDownloadingInformation);
            if (IsPulseServer())
            {
                DownloadTargetPulseServer();
            }
            else
            {
                DownloadTargetFeedbackServer();
            }
        }

        /// <summary>
        /// Builds the secure service URL from the server text, lowercases it, and looks for a
        /// "/pulse" or "\pulse" substring; the plain "/pulse" test already covers "/pulse/".
        /// Because these are substring tests, any path containing "/pulse" after the URL builder
        /// has run counts as Pulse.
        /// </summary>
        private bool IsPulseServer()
        {
            string server = sync_attribute_LiveHelpServer.Text;

            IUrl serverUrl = new FeedbackExplorerFile { LiveHelpServer = server }.CreateServiceUrlSecure();

            string serverPath = serverUrl.ToString().ToLower();

            return serverPath.Contains("/pulse/")
                || serverPath.Contains("/pulse")
                || serverPath.Contains("\\pulse")
                || serverPath.Contains("\\pulse\\");
        }

        /// <summary>
        /// A Pulse server needs no key to list communities, so only the server text is required.
        /// Both saved values are refreshed, so OnUpdateUI does not start the same download again.
        /// </summary>
        private void DownloadTargetPulseServer()
        {
            mSavedKey = sync_attribute_LiveHelpKey.Text;

            mSavedServer = sync_attribute_LiveHelpServer.Text;

            if (!string.IsNullOrEmpty(mSavedServer))
            {
                StartDownloadTarget(mSavedServer, mSavedKey);
            }
        }

        /// <summary>
        /// Feedback path. An empty key only clears the status and switches to the Feedback view.
        /// Coming from the Pulse or Login view, the key in the box is a community key, so it is
        /// cleared and the method returns. The key is also cleared when coming from None with a
        /// server different from the saved one. Only a non-empty key that passes VerifyKey(false)
        /// reaches StartDownloadTarget.
        /// </summary>
        private void DownloadTargetFeedbackServer()
        {
            if (string.IsNullOrEmpty(sync_attribute_LiveHelpKey.Text))
            {
                mDownloadingInformation.Text = String.Empty;
                mViewState = ServerView.Feedback;
            }
            else
            {
                // Clearing the key through RunOperation changes the key text, so the next
                // OnUpdateUI sees it differ from mSavedKey. Nothing is downloaded on this pass.
                if (mViewState != ServerView.Feedback && mViewState != ServerView.None)
                {
                    sync_attribute_LiveHelpKey.Text = String.Empty;
                    RunOperation(sync_attribute_LiveHelpKey);
                    mViewState = ServerView.Feedback;
                    return;
                }

                if (mViewState == ServerView.None && !string.IsNullOrEmpty(mSavedServer) && !string.IsNullOrEmpty(sync_attribute_LiveHelpServer.Text) &&
                    mSavedServer != sync_attribute_LiveHelpServer.Text)
                {
                    sync_attribute_LiveHelpKey.Text = String.Empty;
                    RunOperation(sync_attribute_LiveHelpKey);
                    return;
                }

                mSavedKey = sync_attribute_LiveHelpKey.Text;

                mSavedServer = sync_attribute_LiveHelpServer.Text;

                if (!string.IsNullOrEmpty(mSavedKey) && !string.IsNullOrEmpty(mSavedServer))
                {
                    if (!VerifyKey(false))
                    {
                        if (String.IsNullOrEmpty(mSavedKey))
                        {
                            mDownloadingInformation.Text = String.Empty;
                        }
                        else
                        {
                            mDownloadingInformation.Text = S.Get(32, "(Not a valid key)");
                        }
                        return;
                    }

                    StartDownloadTarget(mSavedServer, mSavedKey);
                }
            }
        }

        /// <summary>
        /// Builds the service URL for the server and key and keeps a clone in mServerUrl for the
        /// later community, login and manage calls. It then runs the worker bound to
        /// mDownloadingInformation, whose completion arrives in OnItemWorkerCompleted or
        /// OnItemWorkerFailed.
        /// </summary>
        private void StartDownloadTarget(string server, string key)
        {
            FeedbackExplorerFile file = new FeedbackExplorerFile();
            file.LiveHelpKey = key;
            file.LiveHelpServer = server;

            IUrl sourceUrl = file.CreateServiceUrlSecure();
            mServerUrl = sourceUrl.Clone();

            GetTargetCustomBackgroundWorker worker = new GetTargetCustomBackgroundWorker(ExecContext, sourceUrl, file.LiveHelpKey);
            mDownloadingInformation.Text = String.Empty;
            StartItemWorker(mDownloadingInformation, worker, true, S.Get(2, "Downloading configuration..."));
        }

        /// <summary>
        /// Dispatches on the worker's Version. -1 with an exception ends in the None view with the
        /// error text. 5 or higher means a Pulse server: DotNetHelp and HtmlHelp targets are
        /// refused, otherwise the Pulse view is built. Any other version loads the document into a
        /// FeedbackExplorerFile for the Feedback view. So Version 4 shows the feedback summary, and
        /// Version 7 shows communities.
        /// </summary>
        protected override void OnItemWorkerCompleted(Control c, CustomBackgroundWorker w, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (c == mDownloadingInformation)
            {
                GetTargetCustomBackgroundWorker worker = (GetTargetCustomBackgroundWorker)w;

                XmlDocument doc = worker.Document;

                mServerVersion = worker.Version;

                string displayServer = null;
                // The saved server is preferred because StartDownloadTarget was given
                // mSavedServer; the combo box text may have changed since the download began.
                if (String.IsNullOrEmpty(mSavedServer))
                {
                    displayServer = sync_attribute_LiveHelpServer.Text;
                }
                else
                {
                    displayServer = mSavedServer;
                }

                if (doc == null)
                {
                    if (worker.Exception != null)
                    {
                        string message = worker.Exception.Message;
                        // A 404 status or an "object moved" reply is replaced by the generic
                        // unable-to-connect text instead of the raw message.
                        if (message.Contains("status 404") || message.ToLower().Contains("object moved"))
                        {
                            message = S.Get(89, "Unable to connect to server");
                        }

                        mDownloadingInformation.Text = String.Format(S.Get(90, "Error connecting to {0}: {1}"), displayServer, message);

                        // A null document with a Version other than -1 still falls through to the
                        // version checks below, so the setup methods may receive a null document.
                        if (worker.Version == -1)
                        {
                            mViewState = ServerView.None;
                            return;
                        }
                    }
                }

                if (worker.Version >= 5)
                {
                    Editor editor = FindCallerEditor();
                    if (editor != null && editor is PropertiesEditor)
                    {
                        string outputType = (editor as PropertiesEditor).Document.DocumentElement.GetAttributeString("Type", string.Empty, true);
                        if (outputType == "DotNetHelp" || outputType == "HtmlHelp")
                        {
                            UA.ReportException(S.Get(91, "TorbeTra Pulse is not currently supported with this target type."));
                            mViewState = ServerView.None;
                            return;
                        }
                    }

                    // The Pulse view works against the server root built from the display server,
                    // not the keyed service URL that the download used.
                    IUrl host = FeedbackExplorerFile.CreateFeedbackExplorerRootSecure(displayServer);
                    SetupPulseView(doc, host);
                    return;
                }

                if (worker.Version != -1)
                {
                    FeedbackExplorerFile file = new FeedbackExplorerFile();
                    file.LoadDocument(doc);
                    file.ServerVersion = worker.Version;
                    file.LiveHelpServer = displayServer;

                    SetupFeedbackView(doc, file);
                }
            }
        }

        /// <summary>
        /// Credentials come first. Without them the view becomes Login and only the login controls
        /// are useful. With them the community list is fetched, and only after that succeeds are
        /// the credentials stored in the PasswordSafe under the root URL, the login marked valid
        /// and AllowManagement read from the document root.
        /// </summary>
        private void SetupPulseView(XmlDocument doc, IUrl sourceUrl)
        {
            string username = null;
            string password = null;

            if (!GetLoginCredentials(sourceUrl, out username, out password))
            {
                mViewState = ServerView.Login;
                return;
            }

            try
            {
                mCommunitiesDoc = GetCommunities(sourceUrl, username, password);
            }
            catch (Exception ex)
            {
                string message = null;
                // Server error codes are recognized by substring. Code 1 means bad credentials and
                // also calls ResetPassword; code 2 means the profile has no access; anything else
                // is shown with the raw message. Every failure leaves the view in Login.
                if (ex.Message.Contains("LiveHelpServer Error Code 1"))
                {
                    message = S.Get(92, "Invalid user credentials");
                    ResetPassword();
                }
                else if (ex.Message.Contains("LiveHelpServer Error Code 2"))
                {
                    message = S.Get(93, "Your user profile can not access the communites on this server");
                }
                else
                {
                    message = String.Format(S.Get(94, "Error: Unable to get TorbeTra Pulse Communities - {0}"), ex.Message);
                }
                UA.ReportException(message);
                mViewState = ServerView.Login;
                return;
            }

            // A null document comes from a cancelled progress dialog. The view and login state are
            // left as they were.
            if (mCommunitiesDoc == null)
            {
                return;
            }

            PasswordSafe safe = new PasswordSafe(LiveHelpLoginProvider.SafeRegistryFolder, null);
            safe.AddCredential(sourceUrl.ToString(), username, password);
            safe.Save();

            mIsLoginValid = true;
            mAllowManagement = mCommunitiesDoc.DocumentElement.GetAttributeBool("AllowManagement");

            InitCommunitiesList(mCommunitiesDoc, username);
            SetPulseCurrentConfiguration(doc);
        }

        /// <summary>
        /// Turns the document into mPulseConfiguration and a status text, then raises one alert for
        /// an expired trial, an expired evaluation or subscription key, or a missing activation.
        /// User counts are left out once a trial or key has expired. For example, an activated
        /// plain server with 3 of 10 internal and 0 of 5 external users shows four lines: the
        /// server line, the activation line, 3/10 and 0/5.
        /// </summary>
        private void SetPulseCurrentConfiguration(XmlDocument doc)
        {
            if (doc == null)
            {
                this.mPulseConfiguration = null;
            }
            else
            {
                this.mPulseConfiguration = new PulseConfigurationWrapper(doc);
            }

            StringBuilder sb = new StringBuilder();

            if (doc != null)
            {
                try
                {
                    bool showTrialFailure = false;

                    if (this.mPulseConfiguration.IsInTrial)
                    {
                        string str;
                        if (this.mPulseConfiguration.TrialStatus)
                        {
                            str = S.Get(95, "Trial Expired");
                            showTrialFailure = true;
                        }
                        else
                        {
                            str = String.Format(S.Get(96, "{0} day(s) remaining"), this.mPulseConfiguration.TrialRemaining);
                        }
                        sb.AppendLine(String.Format("{0}: {1}", S.Get(97, "Trial Pulse Server"), str));
                    }
                    else
                    {
                        if (this.mPulseConfiguration.IsSubscriptionType)
                        {
                            string str;
                            // A subscription whose expiration date is DateTime.MinValue is shown
                            // as expired in the text, just like one whose SubscriptionKeyStatus is
                            // set.
                            if (this.mPulseConfiguration.SubscriptionKeyStatus || this.mPulseConfiguration.SubscriptionExpirationDate == DateTime.MinValue)
                            {
                                if (this.mPulseConfiguration.IsEvaluation)
                                {
                                    str = S.Get(98, "Evaluation Key Expired");
                                }
                                else
                                {
                                    str = S.Get(99, "Subscription Key Expired");
                                }
                                showTrialFailure = true;
                            }
                            else
                            {
                                str = String.Format(S.Get(100, "Expires on {0}"), this.mPulseConfiguration.SubscriptionExpirationDate.ToShortDateString());
                            }

                            if (this.mPulseConfiguration.IsEvaluation)
                            {
                                sb.AppendLine(String.Format("{0}: {1}", S.Get(101, "Evaluation Pulse Server"), str));
                            }
                            else
                            {
                                sb.AppendLine(String.Format("{0}: {1}", S.Get(102, "Subscription Pulse Server"), str));
                            }
                        }
                        else
                        {
                            sb.AppendLine(S.Get(103, "Pulse Server"));
                        }

                        if (!showTrialFailure)
                        {
                            sb.AppendLine(this.mPulseConfiguration.ActivationStatus ? S.Get(104, "Activated") : S.Get(105, "Not Activated"));
                        }
                    }

                    if (!showTrialFailure)
                    {
                        sb.AppendLine(String.Format("{0}: {1}/{2}", S.Get(106, "Internal Users"), this.mPulseConfiguration.CurrentInternalUsers, this.mPulseConfiguration.AllowedInternalUsers));
                        sb.AppendLine(String.Format("{0}: {1}/{2}", S.Get(107, "External Users"), this.mPulseConfiguration.CurrentExternalUsers, this.mPulseConfiguration.AllowedExternalUsers));
                    }
                }
                catch (Exception ex)
                {
                    // A failure while reading the configuration is appended after whatever lines
                    // were already built.
                    sb.AppendFormat(S.Get(108, "Error loading Pulse configuration file: {0}"), ex.Message);
                }
            }
            else
            {
                sb.Append(S.Get(109, "Error loading Pulse configuration file: Pulse configuration file not sent by server."));
            }

            this.mPulseCurrentConfiguration.Text = sb.ToString();

            if (this.mPulseConfiguration != null)
            {
                if (this.mPulseConfiguration.IsInTrial)
                {
                    if (this.mPulseConfiguration.TrialStatus)
                    {
                        UA.ReportException(S.Get(110, "The trial on the selected TorbeTra Pulse server has expired. Contact Sales@vendor.example to purchase a license key."));
                    }
                }
                else
                {
                    if (this.mPulseConfiguration.IsSubscriptionType && this.mPulseConfiguration.SubscriptionKeyStatus)
                    {
                        if (this.mPulseConfiguration.IsEvaluation)
                        {
                            UA.ReportException(S.Get(111, "The evaluation key on the selected TorbeTra Pulse server has expired. Contact Sales@vendor.example to purchase a license key."));
                        }
                        else
                        {
                            UA.ReportException(S.Get(112, "The subscription key on the selected TorbeTra Pulse server has expired. Contact Sales@vendor.example to extend your license key."));
                        }
                    }
                    else if (!this.mPulseConfiguration.ActivationStatus)
                    {
                        UA.ReportException(S.Get(113, "The selected TorbeTra Pulse server has not been activated. Activate the software with your license key or contact Sales@vendor.example to purchase a license key."));
                    }
                }
            }
        }

        /// <summary>
        /// Stored credentials are tried first. The login dialog appears only if the user name or
        /// password is empty, and it is set not to persist anything itself. Returns false only when
        /// that dialog is cancelled. Storing the credentials is left to SetupPulseView, once they
        /// have worked.
        /// </summary>
        private bool GetLoginCredentials(IUrl path, out string username, out string password)
        {
            LiveHelpLoginProvider provider = new LiveHelpLoginProvider(path);

            provider.GetCredentials(out username, out password);
            if (String.IsNullOrEmpty(username) || String.IsNullOrEmpty(password))
            {
                using (LoginDialog login = new LoginDialog())
                {
                    login.HelpSystemCSHID = "Log_In_Dialog_Pulse";
                    login.LoginProvider = provider;
                    login.RequireDomain = false;
                    login.PersistCredentials = false;
                    login.RegistryFolder = LiveHelpLoginProvider.SafeRegistryFolder;
                    if (login.Run(this) == DialogResult.OK)
                    {
                        username = provider.User;
                        password = provider.Password;
                        return true;
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs the service call as the progress dialog's background job. The exception is captured
        /// there and rethrown after the dialog closes, so the caller's catch handles it on this
        /// side. A cancelled dialog returns null.
        /// </summary>
        private XmlDocument GetCommunities(IUrl sourceUrl, string username, string password)
        {
            XmlDocument communitiesDoc = null;

            Exception error = null;
            using (ThreadProgressDialog dialog = new ThreadProgressDialog())
            {
                dialog.BackgroundJob += delegate
                {
                    ServiceClient client = new ServiceClient(sourceUrl.ToString());
                    try
                    {
                        communitiesDoc = client.GetCommunities(username, password);
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                };
                if (dialog.Run(this) == DialogResult.Cancel)
                {
                    return null;
                }

                if (error != null)
                {
                    throw error;
                }
            }
            return communitiesDoc;
        }

        /// <summary>
        /// Rebuilds the community list: first the "$default$" None entry, then one entry per child
        /// of the document root that has a non-empty Name, valued by its Key. Then the current key
        /// is selected, the user name shown, and the view set to Pulse.
        /// </summary>
        private void InitCommunitiesList(XmlDocument doc, string username)
        {
            mCommunityList.Items.Clear();

            AddList(mCommunityList, "$default$", S.Get(52, "None"));

            foreach (XmlNode node in doc.DocumentElement)
            {
                string name = node.GetAttributeString("Name", string.Empty, true);
                string key = node.GetAttributeString("Key", string.Empty, true);
                if (!string.IsNullOrEmpty(name))
                {
                    AddList(mCommunityList, key, name);
                }
            }

            SetCommunityItem(sync_attribute_LiveHelpKey.Text);

            mCurrentLogin.Text = username;
            mViewState = ServerView.Pulse;
        }

        /// <summary>
        /// Selects the community matching the key. If nothing ends up selected, for example because
        /// the key names a community that was deleted, the list falls back to "$default$". The key
        /// box is then cleared, and Control_TextEditingEnded runs so the change is processed like
        /// an edit.
        /// </summary>
        private void SetCommunityItem(string liveHelpKey)
        {
            if (!string.IsNullOrEmpty(liveHelpKey))
            {
                SetControl(mCommunityList, liveHelpKey);
            }

            if (String.IsNullOrEmpty(GetControlString(mCommunityList)))
            {
                SetControl(mCommunityList, "$default$");
                if (!string.IsNullOrEmpty(sync_attribute_LiveHelpKey.Text))
                {
                    sync_attribute_LiveHelpKey.Text = string.Empty;
                    Control_TextEditingEnded(sync_attribute_LiveHelpKey, null);
                }
            }
        }

        /// <summary>
        /// Builds the feedback summary from the loaded file. It lists the comment settings, then
        /// the administrators: from the EmailAddress attributes of Users on version 4 and later, or
        /// from the Reviewers and Administrators strings before that. Then come excluded IPs, the
        /// server version and, when the root has an EndTime, the expiration date.
        /// </summary>
        private void SetupFeedbackView(XmlDocument doc, FeedbackExplorerFile file)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine(S.Get(3, "Anonymous comments: ") + (file.AnonymousCommentsEnabled ? S.Get(4, "enabled") : S.Get(14, "disabled")));
            sb.AppendLine(S.Get(28, "Require new comments to be reviewed: ") + (file.FilteredCommentsEnabled ? S.Get(4, "enabled") : S.Get(14, "disabled")));

            if (file.ServerVersion >= 4)
            {
                if (file.Users != null && file.Users.ChildNodes.Count > 0)
                {
                    StringList administrators = new StringList(',', false);
                    foreach (XmlNode userNode in file.Users.ChildNodes)
                    {
                        string address = userNode.GetAttributeString("EmailAddress", string.Empty, true);
                        if (!string.IsNullOrEmpty(address))
                        {
                            administrators.Add(address);
                        }
                    }
                    sb.AppendLine(S.Get(7, "Administrators") + ": " + administrators);
                }
                else
                {
                    sb.AppendLine("There are no administrators.");
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(file.Reviewers))
                {
                    sb.AppendLine(S.Get(6, "Reviewers") + ": " + file.Reviewers);
                }
                else
                {
                    sb.AppendLine("There are no reviewers.");
                }

                if (!string.IsNullOrEmpty(file.Administrators))
                {
                    sb.AppendLine(S.Get(7, "Administrators") + ": " + file.Administrators);
                }
                else
                {
                    sb.AppendLine("There are no administrators.");
                }
            }

            if (!string.IsNullOrEmpty(file.ExcludedIPs))
            {
                sb.AppendLine(S.Get(29, "Excluded IPs") + ": " + file.ExcludedIPs);
            }
            else
            {
                sb.AppendLine("There are no excluded IPs.");
            }
            sb.AppendLine(S.Get(30, "Server version") + ": " + file.ServerVersion.ToString());

            if (doc != null)
            {
                DateTime endTime = doc.DocumentElement.GetAttributeDateTime("EndTime");
                if (endTime != DateTime.MinValue)
                {
                    sb.AppendLine(S.Get(33, "Expiration date") + ": " + endTime.ToString());
                }
            }

            mCurrentConfiguration.Text = sb.ToString();

            mViewState = ServerView.Feedback;
        }

        /// <summary>
        /// A worker failure only replaces the status text; mViewState is left as it was.
        /// </summary>
        protected override void OnItemWorkerFailed(Control c, CustomBackgroundWorker w, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (c == mDownloadingInformation)
            {
                mDownloadingInformation.Text = S.Get(8, "(failed to download configuration)");
            }
        }

        /// <summary>
        /// Runs after the base validation and stops at the first problem, setting e.Cancel. None
        /// needs nothing. MadCloud needs a signed-in provider, a license that is Active and a
        /// selected key item. PulseOrFeedback needs a server. The Pulse view then needs a usable
        /// configuration and a real community still on the server, while other views need a key.
        /// Both finish with VerifyKey(true).
        /// </summary>
        protected override void OnValidateInput(System.ComponentModel.CancelEventArgs e)
        {
            base.OnValidateInput(e);
            if (e.Cancel)
            {
                return;
            }

            LiveHelpServerType analyticsType = AnalyticsServer;
            if (analyticsType == LiveHelpServerType.None)
            {
                return;
            }

            if (analyticsType == LiveHelpServerType.MadCloud)
            {
                if (MadCloudProvider?.IsLoggedIn != true)
                {
                    UA.ReportException(S.Get(179, "Please log in to your Flare Online License."));
                    e.Cancel = true;
                    return;
                }

                LicenseSimpleModel license = MadCloudProvider.MadCloudModel.License;
                if (license == null)
                {
                    UA.ReportException(S.Get(144, "Please select a Flare Online license."));
                    e.Cancel = true;
                    return;
                }

                if (license.LicenseActivationStatus != LicenseActivationType.Active)
                {
                    UA.ReportException(S.Get(146, "The selected Flare Online license is inactive."));
                    e.Cancel = true;
                    return;
                }

                if (!(sync_attribute_OutputAnalyticsKey.SelectedItem is DialogItem))
                {
                    UA.ReportException(S.Get(147, "Please select an output analytics key."));
                    e.Cancel = true;
                    return;
                }
            }
            else if (analyticsType == LiveHelpServerType.PulseOrFeedback)
            {
                if (!ValidateNonEmpty(sync_attribute_LiveHelpServer, S.Get(61, "Server")))
                {
                    e.Cancel = true;
                    return;
                }

                if (mViewState == ServerView.Pulse)
                {
                    // A missing configuration skips these license checks rather than failing them.
                    if (this.mPulseConfiguration != null)
                    {
                        if (this.mPulseConfiguration.IsInTrial)
                        {
                            if (this.mPulseConfiguration.TrialStatus)
                            {
                                UA.ReportException(S.Get(110, "The trial on the selected TorbeTra Pulse server has expired. Contact Sales@vendor.example to purchase a license key."));
                                e.Cancel = true;
                                return;
                            }
                        }
                        else
                        {
                            if (this.mPulseConfiguration.IsSubscriptionType && this.mPulseConfiguration.SubscriptionKeyStatus)
                            {
                                if (this.mPulseConfiguration.IsEvaluation)
                                {
                                    UA.ReportException(S.Get(111, "The evaluation key on the selected TorbeTra Pulse server has expired. Contact Sales@vendor.example to purchase a license key."));
                                }
                                else
                                {
                                    UA.ReportException(S.Get(112, "The subscription key on the selected TorbeTra Pulse server has expired. Contact Sales@vendor.example to extend your license key."));
                                }
                                e.Cancel = true;
                                return;

                            }
                            else if (!this.mPulseConfiguration.ActivationStatus)
                            {
                                UA.ReportException(S.Get(113, "The selected TorbeTra Pulse server has not been activated. Activate the software with your license key or contact Sales@vendor.example to purchase a license key."));
                                e.Cancel = true;
                                return;
                            }
                        }
                    }

                    // "$default$" is the None placeholder added by InitCommunitiesList, so
                    // selecting it counts as no community.
                    string key = GetControlString(mCommunityList);
                    if (key == "$default$" || String.IsNullOrEmpty(key))
                    {
                        UA.ReportException(S.Get(67, "Please select a community"));
                        ShowValidationError(mCommunityList);
                        e.Cancel = true;
                        return;
                    }

                    // DoesCommunityExist goes back to the server, possibly with a login and a
                    // progress dialog, so every accept in the Pulse view costs a round trip.
                    if (!DoesCommunityExist(mServerUrl, key))
                    {
                        UA.ReportException(S.Get(114, "The selected community no longer exists. Select another Pulse Community."));
                        ShowValidationError(mCommunityList);
                        e.Cancel = true;
                        return;
                    }
                }
                else if (!ValidateNonEmpty(sync_attribute_LiveHelpKey, S.Get(9, "Key")))
                {
                    e.Cancel = true;
                    return;
                }

                if (!VerifyKey(true))
                {
                    e.Cancel = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Checks the key with a LiveHelpLicenseController built for the server host. With prompt
        /// false it only returns the result, which the download path needs. With prompt true it
        /// also calls UA.Format, UA.ReportException and ShowValidationError on the key box.
        /// </summary>
        protected bool VerifyKey(bool prompt)
        {
            string hostname = GetControlString(sync_attribute_LiveHelpServer);

            LiveHelpLicenseController controller = new LiveHelpLicenseController(hostname, false);

            if (!controller.VerifyUserKey(GetControlString(sync_attribute_LiveHelpKey)))
            {
                if (prompt)
                {
                    UA.Format(S.Get(10, "Please enter a valid license key"));
                    UA.ReportException();
                    ShowValidationError(sync_attribute_LiveHelpKey);
                }
                return false;
            }
            return true;
        }

        public override void OnFileSystemChangedOutside(FileSystemEventArgs e)
        {
            base.OnFileSystemChangedOutside(e);
        }

        /// <summary>
        /// During command updates, refresh is always enabled. Executing it restarts the
        /// configuration download.
        /// </summary>
        public override bool OnCommand(CommandContext cc)
        {
            if (cc.Command is ViewRefreshCommand)
            {
                if (cc.InUpdate)
                {
                    cc.Enabled = true;
                    return true;
                }
                else
                {
                    StartDownload();
                    return true;
                }
            }
            return base.OnCommand(cc);
        }

        /// <summary>
        /// Opens the community manager with the cached document, the service URL from the last
        /// download, the credentials, the current selection and mServerVersion. If the credential
        /// prompt is cancelled, the method returns before the dialog opens.
        /// </summary>
        private void ManageCommunity()
        {
            string username = null;
            string password = null;

            if (!GetLoginCredentials(mServerUrl, out username, out password))
            {
                return;
            }

            using (LiveHelpManageCommunities dialog = new LiveHelpManageCommunities())
            {
                dialog.Document = mCommunitiesDoc;
                dialog.ServiceUrl = mServerUrl.ToString();
                dialog.Username = username;
                dialog.Password = password;
                dialog.SelectedCommunity = GetControlString(mCommunityList);
                dialog.ServerVersion = mServerVersion;
                DialogResult result = dialog.Run(this);
                // The dialog may have created or deleted communities, so its document replaces the
                // cached one. An empty <Communities /> stands in when none came back, so the list
                // rebuild never sees null.
                if (dialog.Document != null)
                {
                    mCommunitiesDoc = dialog.Document;
                }
                if (mCommunitiesDoc == null)
                {
                    mCommunitiesDoc = new XmlDocument();
                    mCommunitiesDoc.InnerXml = "<Communities />";
                }

                // The list is rebuilt first, so a community added in the dialog can become the key.
                InitCommunitiesList(mCommunitiesDoc, username);

                if (result == DialogResult.OK)
                {
                    sync_attribute_LiveHelpKey.Text = dialog.SelectedCommunity;
                    RunOperation(sync_attribute_LiveHelpKey);
                }
            }

        }

        /// <summary>
        /// Logging in is a fresh download; on the Pulse path, SetupPulseView asks for credentials
        /// when none are stored.
        /// </summary>
        private void Login()
        {
            StartDownload();
        }

        /// <summary>
        /// Removes the stored password and resets the login state and the community list to the
        /// single "$default$" entry. The key box itself is not cleared here.
        /// </summary>
        private void ForgetLogin()
        {
            ResetPassword();
            mIsLoginValid = false;
            mAllowManagement = false;
            mCommunityList.Items.Clear();
            AddList(mCommunityList, "$default$", S.Get(52, "None"));
            SetControl(mCommunityList, "$default$");
            mCurrentLogin.Text = String.Empty;
        }

        /// <summary>
        /// Removes the credential stored under the mServerUrl string and saves the safe.
        /// </summary>
        private void ResetPassword()
        {
            PasswordSafe safe = new PasswordSafe(LiveHelpLoginProvider.SafeRegistryFolder, null);

            safe.RemoveCredential(mServerUrl.ToString());
            safe.Save();
        }

        /// <summary>
        /// A community selection writes the chosen key into the key box, with "$default$" or
        /// nothing mapped to an empty key, then runs Control_TextEditingEnded. A provider change
        /// goes to SetAnalyticsServerView, and other controls go to the base.
        /// </summary>
        protected override void OnSelectedIndexChanged(Control c)
        {
            if (c == mCommunityList)
            {
                string key = GetControlString(mCommunityList);
                string controlKey = null;
                if (key == "$default$" || String.IsNullOrEmpty(key))
                {
                    controlKey = String.Empty;
                }
                else
                {
                    controlKey = key;
                }

                sync_attribute_LiveHelpKey.Text = controlKey;
                Control_TextEditingEnded(sync_attribute_LiveHelpKey, null);
            }
            else if (c == sync_attribute_LiveHelpType)
            {
                SetAnalyticsServerView(AnalyticsServer);
            }
            else
            {
                base.OnSelectedIndexChanged(c);
            }
        }

        /// <summary>
        /// In the Pulse view a typed key is mirrored back into the community list, which clears the
        /// key if no community matches. The base handling runs after that.
        /// </summary>
        protected override void OnTextEditingEnded(Control c)
        {
            if (c == sync_attribute_LiveHelpKey && mViewState == ServerView.Pulse)
            {
                SetCommunityItem(sync_attribute_LiveHelpKey.Text);
            }
            base.OnTextEditingEnded(c);
        }

        /// <summary>
        /// Remap needs the calling editor to be an ICommunityProvider, a selected community that
        /// still exists on the server, and a diff computed in a background job. If every topic is
        /// unchanged, only UA.ConfirmOK is called. Otherwise the user reviews the list in
        /// LiveHelpSyncDialog, and on OK the changes are sent.
        /// </summary>
        private void SyncCommunity()
        {
            ICommunityProvider provider = FindCallerEditor() as ICommunityProvider;
            if (provider == null)
            {
                return;
            }

            string key = GetControlString(mCommunityList);
            if (String.IsNullOrEmpty(key))
            {
                UA.ReportException(S.Get(117, "Select a community"));
                ShowValidationError(mCommunityList);
                return;
            }

            if (!DoesCommunityExist(mServerUrl, key))
            {
                UA.ReportException(S.Get(114, "The selected community no longer exists. Select another Pulse Community."));
                ShowValidationError(mCommunityList);
                return;
            }

            List<LiveHelpSyncTopic> syncObjects = null;

            bool getSyncStatus = false;

            using (ThreadProgressDialog dialog = new ThreadProgressDialog())
            {
                dialog.InitLocalizedStrings();
                dialog.Text = S.Get(123, "Getting Sync Data");

                // getSyncStatus and syncObjects are written by the background job and read only
                // after the dialog returns OK.
                dialog.BackgroundJob += delegate
                {
                    getSyncStatus = GetSyncObjects(provider, out syncObjects);
                };
                if (dialog.Run(this) != DialogResult.OK)
                {
                    return;
                }
            }

            if (!getSyncStatus)
            {
                return;
            }

            // FindAll counts the unchanged topics. With zero topics both counts are 0, so an empty
            // list is also treated as up to date.
            if (syncObjects.FindAll(a => a.Action == SyncAction.None).Count == syncObjects.Count)
            {
                UA.ConfirmOK(S.Get(68, "The community is up to date."));
                return;
            }

            using (LiveHelpSyncDialog dialog = new LiveHelpSyncDialog())
            {
                dialog.SyncTopics = syncObjects;
                if (dialog.Run(this) != DialogResult.OK)
                {
                    return;
                }
            }

            XmlDocument doc = CreateSyncDocument(syncObjects);
            SyncCommunityTopics(doc);
        }

        /// <summary>
        /// Writes one topic element per changed topic under a LiveHelpTargetSync root, with Title,
        /// Link and an Action. The Action is add-topic, delete-topic, sync-title (plus
        /// OriginalTitle) or sync-topic (plus OriginalLink). For example, a retitled a.htm from
        /// 'Old' to 'New' gives Title 'New', Link 'a.htm', OriginalTitle 'Old' and Action
        /// 'sync-title'.
        /// </summary>
        private static XmlDocument CreateSyncDocument(List<LiveHelpSyncTopic> syncObjects)
        {
            XmlDocument doc = new XmlDocument();
            doc.InnerXml = "<LiveHelpTargetSync />";

            foreach (LiveHelpSyncTopic sync in syncObjects)
            {
                if (sync.Action != SyncAction.None)
                {
                    XmlNode node = doc.DocumentElement.AddChild("topic", false);
                    node.SetAttributeString("Title", sync.Title, true);
                    node.SetAttributeString("Link", sync.Link, true);

                    if (sync.Action == SyncAction.AddTopic)
                    {
                        node.SetAttributeString("Action", "add-topic", true);
                    }
                    else if (sync.Action == SyncAction.DeleteTopic)
                    {
                        node.SetAttributeString("Action", "delete-topic", true);
                    }
                    else if (sync.Action == SyncAction.SyncTitle)
                    {
                        node.SetAttributeString("OriginalTitle", sync.OriginalTitle, true);
                        node.SetAttributeString("Action", "sync-title", true);
                    }
                    else if (sync.Action == SyncAction.SyncTopic)
                    {
                        node.SetAttributeString("OriginalLink", sync.OriginalTopic.Link, true);
                        node.SetAttributeString("Action", "sync-topic", true);
                    }
                }
            }
            return doc;
        }

        /// <summary>
        /// Compares the project TOC with the topics the server holds for the saved key. An empty or
        /// missing community gets every distinct TOC link as an add. Otherwise each TOC link starts
        /// as an add, and each community link missing from the TOC becomes a delete. A different
        /// title becomes a title sync, and the same title means no action. Example: TOC a.htm and
        /// b.htm against community a.htm and c.htm gives none, add and delete.
        /// </summary>
        private bool GetSyncObjects(ICommunityProvider provider, out List<LiveHelpSyncTopic> syncObjects)
        {
            XmlDocument tocDoc = null;
            syncObjects = new List<LiveHelpSyncTopic>();

            // Each failure here goes to UA.ReportException and returns false, which SyncCommunity
            // treats as nothing to do.
            try
            {
                tocDoc = provider.GetCommunityToc();
            }
            catch (Exception ex)
            {
                UA.ReportException(String.Format("{0}: {1}", S.Get(118, "Remap Failed"), ex.Message));
                return false;
            }

            if (tocDoc == null)
            {
                return false;
            }

            XmlDocument communityDoc = null;
            try
            {
                communityDoc = DownloadServerTopics();
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                if (message.Contains("status 404"))
                {
                    message = String.Format("{0}: {1}", S.Get(88, "Remap Topics"), S.Get(89, "Unable to connect to server"));
                }
                UA.ReportException(message);
                return false;
            }

            if (communityDoc == null || communityDoc.DocumentElement.ChildNodes.Count == 0)
            {
                // They selected a community, but there is nothing in it, so just add everything from the project.

                HashSet<string> alreadyAdded = new HashSet<string>();

                // Links are compared lower-cased here, so 'A.htm' after 'a.htm' is skipped, and
                // empty links are skipped too.
                foreach (XmlNode node in tocDoc.DocumentElement)
                {
                    string title = node.GetAttributeString("Title", string.Empty, true);
                    string link = node.GetAttributeString("Link", string.Empty, true);

                    if (!string.IsNullOrEmpty(link))
                    {
                        if (!alreadyAdded.Contains(link.ToLower()))
                        {
                            LiveHelpSyncTopic sync = new LiveHelpSyncTopic();
                            sync.Action = SyncAction.AddTopic;
                            sync.Link = link;
                            sync.Title = title;
                            syncObjects.Add(sync);

                            alreadyAdded.Add(link.ToLower());
                        }
                    }
                }
            }
            else
            {
                // Here links are compared exactly and the first TOC entry for a link wins. Unlike
                // the empty-community branch, a TOC entry with an empty link is kept as an add.
                Dictionary<string, LiveHelpSyncTopic> allSync = new Dictionary<string, LiveHelpSyncTopic>();

                foreach (XmlNode node in tocDoc.DocumentElement)
                {
                    string title = node.GetAttributeString("Title", string.Empty, true);
                    string link = node.GetAttributeString("Link", string.Empty, true);

                    LiveHelpSyncTopic sync = new LiveHelpSyncTopic();
                    sync.Action = SyncAction.AddTopic;
                    sync.Link = link;
                    sync.Title = title;

                    if (!allSync.ContainsKey(link))
                    {
                        allSync.Add(link, sync);
                    }
                }

                foreach (XmlNode node in communityDoc.DocumentElement)
                {
                    string title = node.GetAttributeString("Title", string.Empty, true);
                    string link = node.GetAttributeString("Link", string.Empty, true);

                    if (!string.IsNullOrEmpty(link))
                    {
                        LiveHelpSyncTopic sync = null;
                        if (!allSync.TryGetValue(link, out sync))
                        {
                            LiveHelpSyncTopic syncObject = new LiveHelpSyncTopic();
                            syncObject.Action = SyncAction.DeleteTopic;
                            syncObject.Link = link;
                            syncObject.Title = title;
                            allSync.Add(link, syncObject);
                        }
                        else
                        {
                            if (sync.Title != title)
                            {
                                sync.OriginalTitle = title;
                                sync.Action = SyncAction.SyncTitle;
                            }
                            else
                            {
                                sync.Action = SyncAction.None;
                            }
                        }
                    }
                }
                syncObjects.AddRange(allSync.Values);
            }
            return true;
        }

        /// <summary>
        /// Runs inside the remap background job and uses the saved key and server rather than the
        /// controls.
        /// </summary>
        private XmlDocument DownloadServerTopics()
        {
            FeedbackExplorerFile file = new FeedbackExplorerFile();
            file.LiveHelpKey = mSavedKey;
            file.LiveHelpServer = mSavedServer;

            IUrl sourceUrl = file.CreateServiceUrlSecure();

            ServiceClient client = new ServiceClient(sourceUrl.ToString());
            return client.GetCommunityTopics(mSavedKey);
        }

        /// <summary>
        /// Refreshes the saved key and server from the controls and sends the sync document in a
        /// background job. The captured error is checked after the dialog closes, whatever its
        /// result. A 404 is mapped to the unable-to-connect text.
        /// </summary>
        private void SyncCommunityTopics(XmlDocument syncDocument)
        {
            mSavedKey = sync_attribute_LiveHelpKey.Text;

            mSavedServer = sync_attribute_LiveHelpServer.Text;

            FeedbackExplorerFile file = new FeedbackExplorerFile();
            file.LiveHelpKey = mSavedKey;
            file.LiveHelpServer = mSavedServer;

            IUrl sourceUrl = file.CreateServiceUrlSecure();
            Exception error = null;
            using (ThreadProgressDialog dialog = new ThreadProgressDialog())
            {
                dialog.BackgroundJob += delegate
                {
                    try
                    {
                        ServiceClient client = new ServiceClient(sourceUrl.ToString());
                        client.SyncCommunity(mSavedKey, syncDocument);
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                };
                dialog.Run(this);
            }

            if (error != null)
            {
                string message = error.Message;
                if (message.Contains("status 404"))
                {
                    message = String.Format("{0}: {1}", S.Get(88, "Remap Topics"), S.Get(89, "Unable to connect to server"));
                }
                UA.ReportException(message);
                return;
            }

            UA.ConfirmOK(S.Get(119, "Community Updated"));
        }

        /// <summary>
        /// Fetches the community list again and looks for any descendant whose Key attribute equals
        /// the key. A cancelled login or progress dialog, or any error, counts as not existing.
        /// </summary>
        private bool DoesCommunityExist(IUrl sourceUrl, string communityKey)
        {
            string username, password;
            if (!GetLoginCredentials(sourceUrl, out username, out password))
            {
                return false;
            }

            XmlDocument communities = null;
            try
            {
                communities = GetCommunities(sourceUrl, username, password);
            }
            catch (Exception)
            {
                return false;
            }

            if (communities == null)
            {
                return false;
            }

            return communities.DocumentElement.LookupDescendantWithAttribute(null, "Key", communityKey) != null;
        }

        /// <summary>
        /// For CHM and WebHelp targets, the MadCloud entry is removed and a selection on it moves
        /// to None. For other targets, a list of fewer than three entries is rebuilt and the
        /// previous provider reselected. The view state then follows from the provider and server
        /// URL, and MadCloud data is downloaded when nothing is cached.
        /// </summary>
        protected override void OnDialogActivated(EventArgs e)
        {
            base.OnDialogActivated(e);

            if (FindCallerEditor() is IOutputAnalyticsTargetProvider editor)
            {
                if (editor.IsCHMTarget || editor.IsWebHelpTarget)
                {
                    object item = null;
                    foreach (var listItem in sync_attribute_LiveHelpType.Items)
                    {
                        if (listItem is DialogItem && (LiveHelpServerType)((DialogItem)listItem).Value == LiveHelpServerType.MadCloud)
                        {
                            item = listItem;
                            break;
                        }
                    }

                    if (item != null)
                    {
                        bool removingSelectedItem = item == sync_attribute_LiveHelpType.SelectedItem;
                        sync_attribute_LiveHelpType.Items.Remove(item);

                        if (removingSelectedItem)
                        {
                            DialogItem none = FindServerTypeItem(LiveHelpServerType.None);

                            if (sync_attribute_LiveHelpType.SelectedItem != none)
                            {
                                sync_attribute_LiveHelpType.SelectedItem = none;
                                RunOperation(sync_attribute_LiveHelpType);
                            }
                        }
                    }
                }
                else if (sync_attribute_LiveHelpType.Items.Count < 3)
                {
                    // Worked case: a CHM activation left None and PulseOrFeedback. Activating for
                    // another target rebuilds all three entries and reselects the previous type,
                    // calling RunOperation only if the selection changed.
                    LiveHelpServerType currentItem = AnalyticsServer;

                    ClearList(sync_attribute_LiveHelpType);
                    AddLiveHelpTypes();

                    DialogItem selected = FindServerTypeItem(currentItem);

                    if (sync_attribute_LiveHelpType.SelectedItem != selected)
                    {
                        sync_attribute_LiveHelpType.SelectedItem = selected;
                        RunOperation(sync_attribute_LiveHelpType);
                    }
                }
            }

            if (AnalyticsServer == LiveHelpServerType.MadCloud)
            {
                if(ShouldDownloadCentralData)
                {
                    DownloadCentralData();
                }
                
            }
            else if (AnalyticsServer == LiveHelpServerType.PulseOrFeedback)
            {
                if (IsPulseServer())
                {
                    mViewState = ServerView.Pulse;
                }
                else if (!String.IsNullOrEmpty(sync_attribute_LiveHelpServer.Text.Trim()))
                {
                    mViewState = ServerView.Feedback;
                }
                else
                {
                    mViewState = ServerView.None;
                }
            }
            else
            {
                mViewState = ServerView.None;
            }
        }

        protected override void OnValueChanged(Control c)
        {
            base.OnValueChanged(c);
        }

        /// <summary>
        /// Switching to MadCloud loads cloud data only when nothing is cached. Any other choice,
        /// None included, resets the view and restarts the server download from the current server
        /// and key text.
        /// </summary>
        private void SetAnalyticsServerView(LiveHelpServerType analyticsType)
        {
            if (analyticsType == LiveHelpServerType.MadCloud)
            {
                if (ShouldDownloadCentralData)
                {
                    DownloadCentralData();
                }
            }
            else
            {
                mViewState = ServerView.None;
                StartDownload();
            }
        }

        /// <summary>
        /// Signs in if needed, shows the host path in the API URL box, then downloads the license's
        /// permissions and keys in a background job into fresh dictionaries. These replace the
        /// caches only after the job succeeds, so a failure keeps the old data. The license text
        /// and key list are then refilled, and the saved attribute_OutputAnalyticsKey is reselected
        /// if it is still present.
        /// </summary>
        private void DownloadCentralData()
        {
            IMadCloudServiceProvider cloudEditor = this.CentralProvider;
            IWin32Window window = TELTATRO.AppKit.Application.Shared.PrimaryEditor;

            if(cloudEditor?.MadCloudProvider == null)
            {
                return;
            }

            // An existing session is reused. Otherwise Login is tried once, and if it fails the
            // call ends after UA.ReportException.
            if (!cloudEditor.MadCloudProvider.IsLoggedIn && !cloudEditor.MadCloudProvider.Login())
            {
                string message = S.Get(148, "You are not logged into your Flare Online account. Login to access your licenses.");
                UA.ReportException(message);
                return;
            }

            string centralHostPath = cloudEditor.MadCloudProvider.HostPath.ToString();
            // RunOperation runs only when the host path actually changed.
            if (sync_attribute_OutputAnalyticsServer.Text != centralHostPath)
            {
                sync_attribute_OutputAnalyticsServer.Text = centralHostPath;
                RunOperation(sync_attribute_OutputAnalyticsServer);
            }

            Dictionary<int, UserPermissions> licensePermissionCache = new Dictionary<int, UserPermissions>();
            Dictionary<int, List<AnalyticsKeyBaseModel>> analyticsKeysCache = new Dictionary<int, List<AnalyticsKeyBaseModel>>();

            Exception error = null;
            using (ThreadProgressDialog dialog = new ThreadProgressDialog())
            {
                dialog.InitLocalizedStrings();
                dialog.Text = S.Get(149, "Downloading Flare Online Data...");
                dialog.BackgroundJob += delegate (object sender, EventArgs args)
                {
                    try
                    {
                        // With no license selected, reading its Id throws here. The catch stores
                        // the exception, and it goes to UA.ReportException after the dialog
                        // closes.
                        LicenseSimpleModel license = MadCloudProvider.MadCloudModel.License;

                        Task<List<PermissionModel>> permissionsTask = cloudEditor.MadCloudProvider.GetUserPermissionsForLicense(MadCloudProvider.MadCloudModel.License.Id);
                        permissionsTask.Wait();
                        List<PermissionModel> permissions = permissionsTask.Result;
                        // A null result leaves no entry for the license. No permissions means
                        // OnUpdateUI keeps the key buttons disabled; no keys means an empty list.
                        if (permissions != null)
                        {
                            UserPermissions userPermissions = new UserPermissions();
                            userPermissions.InitializeSet(permissions, MadCloudProvider.PermissionsMap);
                            licensePermissionCache.Add(license.Id, userPermissions);
                        }

                        Task<List<AnalyticsKeyBaseModel>> keysTask = cloudEditor.MadCloudProvider.GetAnalyticsKeysAsync(license.Id);
                        keysTask.Wait();

                        List<AnalyticsKeyBaseModel> keys = keysTask.Result;
                        if (keys != null)
                        {
                            analyticsKeysCache.Add(license.Id, keys);
                        }
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                };

                // The job catches its own failure, so the dialog still ends with OK after an error.
                if (dialog.Run(window) != DialogResult.OK || error != null)
                {
                    if (error != null)
                    {
                        UA.ReportException("Unable to get Flare Online Data - " + error.Message);
                    }
                    return;
                }
            }

            this.mCentralLicensePermissionCache = licensePermissionCache;
            this.mCentralAnalyticsKeyCache = analyticsKeysCache;

            mOutputAnalyticsLicense.Text = null;
            sync_attribute_OutputAnalyticsKey.Items.Clear();

            if (CentralLicense == null)
            {
                return;
            }

            mOutputAnalyticsLicense.Text = CentralLicense.KeyLabel;
            // The stored value is compared with each key's OutputKey as a string, so a value for a
            // key that no longer exists leaves nothing selected.
            string outputKey = RootDialog.PropertyBag.GetString("attribute_OutputAnalyticsKey");

            AnalyticsKeyBaseModel key = null;
            if (!string.IsNullOrEmpty(outputKey) && mCentralAnalyticsKeyCache.TryGetValue(CentralLicense.Id, out List<AnalyticsKeyBaseModel> keys))
            {
                key = keys.FirstOrDefault(k => k.OutputKey.ToString() == outputKey);
            }

            SetAnalyticsKeyList(CentralLicense.Id, key);
        }

        /// <summary>
        /// The list is cleared first, so a license without cached keys ends up with an empty list.
        /// </summary>
        private void SetAnalyticsKeyList(int licenseId, AnalyticsKeyBaseModel selected = null)
        {
            sync_attribute_OutputAnalyticsKey.Items.Clear();
            if (!this.mCentralAnalyticsKeyCache.TryGetValue(licenseId, out List<AnalyticsKeyBaseModel> keys))
            {
                return;
            }

            SetAnalyticsKeyList(keys, selected);
        }

        /// <summary>
        /// Checks network access, the provider, a selected license and the CreateAnalyticsProfiles
        /// claim in the cached permissions, in that order, before dispatching on the option. Each
        /// failed check calls UA.ReportException and ends the call. Edit and Delete also need a
        /// selected key found in the cache.
        /// </summary>
        private void ManageKeys(ManageKeysOption option)
        {
            if (!GlobalVariables.OperatingSystem.IsConnectedToInternet())
            {
                UA.ReportException(S.Get(150, "There is no network connection."));
                return;
            }

            IWin32Window window = TELTATRO.AppKit.Application.Shared.PrimaryEditor;

            if (MadCloudProvider == null)
            {
                UA.ReportException(S.Get(151, "Unable to get the Flare Online provider"));

                return;
            }

            LicenseSimpleModel license = MadCloudProvider.MadCloudModel.License;
            if (license == null)
            {
                UA.ReportException(S.Get(152, "Please select a Flare Online license."));
                return;
            }

            int licenseId = license.Id;
            if(!this.mCentralLicensePermissionCache.TryGetValue(licenseId, out UserPermissions permissions)
                || !permissions.ContainsPermission(ClaimType.CreateAnalyticsProfiles.ToString()))
            {
                UA.ReportException(S.Get(154, "You do not have permission to manage analytics key on the selected Flare Online license."));
                return;
            }

            if (option == ManageKeysOption.Create)
            {
                CreateAnalyticsKey(MadCloudProvider, window, licenseId);
            }
            else if (option == ManageKeysOption.Edit)
            {
                AnalyticsKeyBaseModel key = GetSelectedAnalyticsKey();
                if (key == null)
                {
                    return;
                }

                EditAnalyticsKey(MadCloudProvider, window, key);
            }
            else if (option == ManageKeysOption.Delete)
            {
                AnalyticsKeyBaseModel key = GetSelectedAnalyticsKey();
                if (key == null)
                {
                    return;
                }

                DeleteAnalyticsKey(MadCloudProvider, window, key);
            }
            else if (option == ManageKeysOption.Manage)
            {
                if (!GlobalVariables.OperatingSystem.IsConnectedToInternet())
                {
                    UA.ReportException(S.Get(177, "No internet connection detected. You must have an active internet connection to connect to Flare Online."));
                    return;
                }

                MadCloudProvider.OpenAnalyticsPage(licenseId);
            }
        }

        /// <summary>
        /// Asks for a name and description, then rejects an empty name or one already used by a
        /// cached key of the license, compared exactly. The key is created in a background job,
        /// then added to the cache and selected. A null result goes to UA.ReportException and
        /// changes nothing.
        /// </summary>
        private void CreateAnalyticsKey(IMadCloudProvider provider, IWin32Window window, int licenseId)
        {
            string keyName = null;
            string description = string.Empty;
            using (var dialog = new EnterAnalyticsKeyNameDialog())
            {
                if (dialog.Run(window) != DialogResult.OK)
                {
                    return;
                }
                keyName = dialog.KeyName;
                description = dialog.Description;
            }

            if (string.IsNullOrEmpty(keyName))
            {
                return;
            }

            // A license without a cache entry gets an empty list here, so the entry exists even if
            // creation later fails.
            if (!this.mCentralAnalyticsKeyCache.TryGetValue(licenseId, out List<AnalyticsKeyBaseModel> keys))
            {
                keys = new List<AnalyticsKeyBaseModel>();
                this.mCentralAnalyticsKeyCache.Add(licenseId, keys);
            }

            if (keys.Count > 0 && keys.Where(key => key.Name == keyName).FirstOrDefault() != null)
            {
                string format = S.Get(143, "A key with the name {0} already exists. Try a new name.");
                string message = String.Format(format, keyName);
                UA.ReportException(message);
                return;
            }

            AnalyticsKeyBaseModel createdKey = null;
            using (var dialog = new ThreadProgressDialog())
            {
                dialog.InitLocalizedStrings();
                dialog.Text = S.Get(155, "Creating Analytics Key");
                dialog.BackgroundJob += delegate (object sender, EventArgs args)
                {
                    Task<AnalyticsKeyBaseModel> task = provider.CreateAnalyticsKeyAsync(licenseId, keyName, description);
                    task.Wait();
                    createdKey = task.Result;
                };
                if (dialog.Run(window) != DialogResult.OK)
                {
                    return;
                }
            }

            if (createdKey == null)
            {
                UA.ReportException(S.Get(156, "Unable to create analytics key."));
                return;
            }

            keys.Add(createdKey);

            SetAnalyticsKeyList(keys, createdKey);
        }

        /// <summary>
        /// Starts from the current name and description. An empty name, or no change, ends the call
        /// without contacting the server. After a non-null update, the cached model is changed in
        /// place and the list of the key's own LicenseId is redrawn with that key selected.
        /// </summary>
        private void EditAnalyticsKey(IMadCloudProvider provider, IWin32Window window, AnalyticsKeyBaseModel existingKey)
        {
            string keyName = existingKey.Name;
            string description = existingKey.Description;

            using (var dialog = new EnterAnalyticsKeyNameDialog())
            {
                dialog.KeyName = keyName;
                dialog.Description = description;
                if (dialog.Run(window) != DialogResult.OK)
                {
                    return;
                }
                keyName = dialog.KeyName;
                description = dialog.Description;
            }

            if (string.IsNullOrEmpty(keyName) || (existingKey.Name == keyName && existingKey.Description == description))
            {
                return;
            }

            AnalyticsKeyBaseModel modifiedKey = null;
            using (var dialog = new ThreadProgressDialog())
            {
                dialog.InitLocalizedStrings();
                dialog.Text = S.Get(157, "Edit Analytics Key");
                dialog.BackgroundJob += delegate (object sender, EventArgs args)
                {
                    Task<AnalyticsKeyBaseModel> task = provider.UpdateAnalyticsKeyAsync(existingKey.Id, keyName, description);
                    task.Wait();
                    modifiedKey = task.Result;
                };
                if (dialog.Run(window) != DialogResult.OK)
                {
                    return;
                }
            }

            if (modifiedKey == null)
            {
                UA.ReportException(S.Get(158, "Unable to edit analytics key."));
                return;
            }

            existingKey.Name = keyName;
            existingKey.Description = description;

            if (mCentralAnalyticsKeyCache.TryGetValue(existingKey.LicenseId, out List<AnalyticsKeyBaseModel> keys))
            {
                SetAnalyticsKeyList(keys, existingKey);
            }
        }

        /// <summary>
        /// Deletes the key on the server in a background job, and a false result goes to
        /// UA.ReportException. On success the model is removed from its license's cache and the
        /// list rebuilt. The removed key matches no item, so nothing is selected afterwards.
        /// </summary>
        private void DeleteAnalyticsKey(IMadCloudProvider provider, IWin32Window window, AnalyticsKeyBaseModel existingKey)
        {
            bool status = false;
            using (var dialog = new ThreadProgressDialog())
            {
                dialog.InitLocalizedStrings();
                dialog.Text = S.Get(159, "Delete Analytics Key");
                dialog.BackgroundJob += delegate (object sender, EventArgs args)
                {
                    Task<bool> task = provider.DeleteAnalyticsKeyAsync(existingKey.Id);
                    task.Wait();
                    status = task.Result;
                };
                if (dialog.Run(window) != DialogResult.OK)
                {
                    return;
                }
            }

            if (!status)
            {
                UA.ReportException(S.Get(160, "Unable to delete analytics key."));
                return;
            }

            if (mCentralAnalyticsKeyCache.TryGetValue(existingKey.LicenseId, out List<AnalyticsKeyBaseModel> keys))
            {
                keys.Remove(existingKey);
                SetAnalyticsKeyList(keys, existingKey);
            }
        }

        /// <summary>
        /// Maps the selected item back to a cached key. The item's Value is the OutputKey string,
        /// which is parsed into a Guid and matched against the current license's keys. Any missing
        /// step in that chain yields null.
        /// </summary>
        private AnalyticsKeyBaseModel GetSelectedAnalyticsKey()
        {
            if (CentralLicense == null)
            {
                return null;
            }
            int licenseId = CentralLicense.Id;
            if (!(sync_attribute_OutputAnalyticsKey.SelectedItem is DialogItem item))
            {
                return null;
            }

            if (!(item.Value is string value))
            {
                return null;
            }

            Guid outputKey = new Guid(value);

            if (!mCentralAnalyticsKeyCache.TryGetValue(licenseId, out List<AnalyticsKeyBaseModel> analyticsKeys))
            {
                return null;
            }

            return analyticsKeys.FirstOrDefault(k => k.OutputKey == outputKey);
        }

        /// <summary>
        /// Sorts the list in place by Name, which also reorders the cached list, then adds one item
        /// per key. Each item's value is the OutputKey string and its label is the numeric Id,
        /// which the draw and hover handlers parse back. The selection is the item whose value
        /// matches selected, or none.
        /// </summary>
        private void SetAnalyticsKeyList(List<AnalyticsKeyBaseModel> keys, AnalyticsKeyBaseModel selected = null)
        {
            sync_attribute_OutputAnalyticsKey.Items.Clear();
            keys.Sort((a, b) => a.Name.CompareTo(b.Name));
            DialogItem selectedItem = null;
            foreach (AnalyticsKeyBaseModel key in keys)
            {
                AddList(sync_attribute_OutputAnalyticsKey, key.OutputKey.ToString(), key.Id.ToString());
            }

            if (selected != null)
            {
                selectedItem = sync_attribute_OutputAnalyticsKey.Items.Cast<DialogItem>().Where(item => (string)item.Value == selected.OutputKey.ToString()).FirstOrDefault();
            }

            sync_attribute_OutputAnalyticsKey.SelectedItem = selectedItem;
        }

        private void AddLiveHelpTypes()
        {
            AddList(sync_attribute_LiveHelpType, LiveHelpServerType.None, S.Get(161, "No Provider Selected"));
            AddList(sync_attribute_LiveHelpType, LiveHelpServerType.MadCloud, S.Get(162, "Flare Online"));
            AddList(sync_attribute_LiveHelpType, LiveHelpServerType.PulseOrFeedback, S.Get(163, "Pulse/Feedback Server"));
        }

        /// <summary>
        /// Forces the provider back to None unless the caller is an output-analytics target that is
        /// neither CHM nor WebHelp and MadCloud is not selected. A caller that is not an
        /// IOutputAnalyticsTargetProvider also gets the reset. RunOperation runs only when the
        /// selection changes.
        /// </summary>
        public void ResetAnalyticsValues()
        {
            if (FindCallerEditor() is IOutputAnalyticsTargetProvider editor
                && !editor.IsCHMTarget && !editor.IsWebHelpTarget && AnalyticsServer != LiveHelpServerType.MadCloud)
            {
                return;
            }

            DialogItem none = FindServerTypeItem(LiveHelpServerType.None);

            if (sync_attribute_LiveHelpType.SelectedItem != none)
            {
                sync_attribute_LiveHelpType.SelectedItem = none;
                RunOperation(sync_attribute_LiveHelpType);
            }
        }

        /// <summary>
        /// Index -1 is the edit area with no item, and it gets a gray placeholder when nothing is
        /// selected. Real items get a background by state. The key named by the item's numeric
        /// label is then drawn as a bold name in the top half and its description in the bottom
        /// half, both truncated. With an item height of 40, the name fills 0–20 and the description
        /// 20–40.
        /// </summary>
        private void sync_attribute_OutputAnalyticsKey_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (!(sender is ComboBox cb))
            {
                return;
            }

            if (e.Index < 0)
            {
                if (sync_attribute_OutputAnalyticsKey.SelectedItem == null)
                {
                    using (StringFormat stringFormat = new StringFormat())
                    {
                        stringFormat.Alignment = StringAlignment.Near;
                        stringFormat.LineAlignment = StringAlignment.Center;
                        e.Graphics.DrawString(S.Get(164, "Create or select an analytics key"), mCentralKeyNoItemsFont, SystemBrushes.GrayText, new Rectangle(e.Bounds.Left, e.Bounds.Top, e.Bounds.Width, cb.ItemHeight), stringFormat);
                    }
                }
                return;
            }

            // Combo Box is collapsed
            if ((e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit)
            {
                e.Graphics.FillRectangle(SystemBrushes.Control, e.Bounds);
            }
            else if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)               // The ListBox is showing the items and this item needs to be highlighted.
            {
                // If focused the highlight the row
                if ((e.State & DrawItemState.Focus) == DrawItemState.Focus)
                {
                    e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
                }
                else // Not focused so fill with a gray color
                {
                    e.Graphics.FillRectangle(SystemBrushes.InactiveCaption, e.Bounds);
                }
            }
            else
            {
                e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);
            }

            // Without a license, or without cached keys for it, the row keeps its background and
            // gets no text.
            if (CentralLicense == null)
            {
                return;
            }

            int licenseId = CentralLicense.Id;

            if (!this.mCentralAnalyticsKeyCache.TryGetValue(licenseId, out List<AnalyticsKeyBaseModel> keys))
            {
                return;
            }

            if (!(cb.Items[e.Index] is DialogItem item) || string.IsNullOrEmpty(item.Label))
            {
                return;
            }

            if (!int.TryParse(item.Label, out int keyId))
            {
                return;
            }

            AnalyticsKeyBaseModel key = keys.FirstOrDefault(k => k.Id == keyId);
            if (key == null)
            {
                return;
            }

            string name = TruncateKeyName(key);
            string itemDescription = TruncateKeyDescription(key);

            e.Graphics.DrawString(name, this.mCentralKeyFont, this.mCentralKeyBrush, new Rectangle(e.Bounds.Left, e.Bounds.Top, e.Bounds.Width, cb.ItemHeight / 2));
            e.Graphics.DrawString(itemDescription, cb.Font, this.mCentralKeyBrush, new Rectangle(e.Bounds.Left, e.Bounds.Top + cb.ItemHeight / 2, e.Bounds.Width, cb.ItemHeight / 2));

            // While the list is open, the highlighted item shows a tool tip with the full name and
            // description, but only when that text is wider than the combo box; otherwise the tool
            // tip is hidden.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected && sync_attribute_OutputAnalyticsKey.DroppedDown)
            {
                string toolTip = string.Empty;
                string keyName = GetKeyName(key);
                string keyDescription = GetKeyDescription(key);
                if (string.IsNullOrEmpty(keyDescription))
                {
                    toolTip = keyName;
                }
                else
                {
                    toolTip = $"{keyName} - {keyDescription}";
                }
                if (TextRenderer.MeasureText(toolTip, sync_attribute_OutputAnalyticsKey.Font).Width > sync_attribute_OutputAnalyticsKey.Width)
                {
                    this.mOutputAnalyticsKeyToolTip.Show(toolTip, sync_attribute_OutputAnalyticsKey);
                }
                else
                {
                    this.mOutputAnalyticsKeyToolTip.Hide(sync_attribute_OutputAnalyticsKey);
                }
            }

            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Widens the drop-down to the widest truncated name or description, plus 10 pixels, plus
        /// the scroll bar width when there are more items than MaxDropDownItems. The width never
        /// shrinks below its current value. An item that cannot be resolved to a cached key returns
        /// early, leaving the width unchanged.
        /// </summary>
        private void sync_attribute_OutputAnalyticsKey_DropDown(object sender, EventArgs e)
        {
            ComboBox senderComboBox = (ComboBox)sender;
            Font senderFont = senderComboBox.Font;
            int width = senderComboBox.DropDownWidth;
            int scrollWidth = (senderComboBox.Items.Count > senderComboBox.MaxDropDownItems) ? SystemInformation.VerticalScrollBarWidth : 0;

            using (Graphics g = senderComboBox.CreateGraphics())
            {
                foreach (DialogItem item in senderComboBox.Items)
                {
                    if (CentralLicense == null)
                    {
                        return;
                    }

                    int licenseId = CentralLicense.Id;

                    if (!this.mCentralAnalyticsKeyCache.TryGetValue(licenseId, out List<AnalyticsKeyBaseModel> keys))
                    {
                        return;
                    }

                    if (!int.TryParse(item.Label, out int keyId))
                    {
                        return;
                    }

                    AnalyticsKeyBaseModel key = keys.FirstOrDefault(k => k.Id == keyId);
                    if (key == null)
                    {
                        return;
                    }

                    string name = TruncateKeyName(key);

                    int itemWidth = (int)g.MeasureString(name, senderFont).Width + scrollWidth + 10;

                    if (width < itemWidth)
                    {
                        width = itemWidth;
                    }

                    string description = TruncateKeyDescription(key);

                    itemWidth = (int)g.MeasureString(description, senderFont).Width + scrollWidth + 10;

                    if (width < itemWidth)
                    {
                        width = itemWidth;
                    }
                }
            }
            senderComboBox.DropDownWidth = width;
        }

        private void sync_attribute_OutputAnalyticsKey_DropDownClosed(object sender, EventArgs e)
        {
            this.mOutputAnalyticsKeyToolTip.Hide(sync_attribute_OutputAnalyticsKey);
        }

        private void sync_attribute_OutputAnalyticsKey_MouseLeave(object sender, EventArgs e)
        {
            this.mOutputAnalyticsKeyToolTip.Hide(sync_attribute_OutputAnalyticsKey);
        }

        /// <summary>
        /// Hovering over the closed combo box shows the full, untruncated name and description of
        /// the selected key, with no width check. While the list is open, DrawItem handles the tool
        /// tip instead.
        /// </summary>
        private void sync_attribute_OutputAnalyticsKey_MouseHover(object sender, EventArgs e)
        {
            if (!(sender is ComboBox comboBox) || comboBox.SelectedItem == null)
            {
                return;
            }

            if (!(comboBox.SelectedItem is DialogItem dialogItem) || string.IsNullOrEmpty(dialogItem.Label))
            {
                return;
            }

            if (CentralLicense == null)
            {
                return;
            }

            int licenseId = CentralLicense.Id;

            if (!this.mCentralAnalyticsKeyCache.TryGetValue(licenseId, out List<AnalyticsKeyBaseModel> keys))
            {
                return;
            }

            if (!int.TryParse(dialogItem.Label, out int keyId))
            {
                return;
            }

            AnalyticsKeyBaseModel key = keys.FirstOrDefault(k => k.Id == keyId);
            if (key == null)
            {
                return;
            }

            string keyName = GetKeyName(key);
            string keyDescription = GetKeyDescription(key);

            string toolTip = string.Empty;
            if (string.IsNullOrEmpty(keyDescription))
            {
                toolTip = keyName;
            }
            else
            {
                toolTip = $"{keyName} - {keyDescription}";
            }

            if (!comboBox.DroppedDown)
            {
                this.mOutputAnalyticsKeyToolTip.Show(toolTip, comboBox);
            }
        }

        /// <summary>
        /// Example: a 60-character description becomes its first 42 characters plus '...'.
        /// </summary>
        private string TruncateKeyDescription(AnalyticsKeyBaseModel key)
        {
            string description = GetKeyDescription(key);

            if (description.Length > smTruncateStringLength)
            {
                description = description.Substring(0, Math.Min(description.Length, smTruncateStringLength - 3)) + "...";
            }

            return description;
        }

        /// <summary>
        /// Newlines become spaces so the description fits its single drawn line; an empty
        /// description gets the placeholder text instead.
        /// </summary>
        private string GetKeyDescription(AnalyticsKeyBaseModel key)
        {
            return !string.IsNullOrEmpty(key.Description)
                ? key.Description.Replace('\n', ' ')
                : S.Get(178, "(No Description)");
        }

        private string TruncateKeyName(AnalyticsKeyBaseModel key)
        {
            string name = GetKeyName(key);

            if (name.Length > smTruncateStringLength)
            {
                name = name.Substring(0, Math.Min(name.Length, smTruncateStringLength - 3)) + "...";
            }

            return name;
        }

        /// <summary>
        /// A key without a name is shown by its Id, for example 'Key Id 12'.
        /// </summary>
        private string GetKeyName(AnalyticsKeyBaseModel key)
        {
            return !string.IsNullOrEmpty(key.Name)
                ? key.Name
                : $"Key Id {key.Id}";
        }

        /// <summary>
        /// Signs out when a provider exists, then clears the license text, the key list and both
        /// caches, so ShouldDownloadCentralData is true again on the next activation.
        /// </summary>
        private async Task LogoutCentralAsync()
        {
            if (CentralProvider?.MadCloudProvider != null)
            {
                await CentralProvider.MadCloudProvider.LogoutAsync();
            }

            mOutputAnalyticsLicense.Text = null;
            sync_attribute_OutputAnalyticsKey.Items.Clear();
            mCentralLicensePermissionCache.Clear();
            mCentralAnalyticsKeyCache.Clear();
            ClearList(sync_attribute_OutputAnalyticsKey);
        }

        /// <summary>
        /// Returns null when no item has that type, as for MadCloud after OnDialogActivated removed
        /// it. Cast requires every item to be a DialogItem.
        /// </summary>
        private DialogItem FindServerTypeItem(LiveHelpServerType serverType)
        {
            return sync_attribute_LiveHelpType.Items.Cast<DialogItem>().Where(item => (LiveHelpServerType)item.Value == serverType).FirstOrDefault();
        }

        /// <summary>
        /// Designer layout. mAnalyticsTypePanel stacks, in rows 0 to 7, the provider selector, the
        /// MadCloud panel, then the server, login, license, community, configuration and Pulse
        /// configuration boxes. The key box starts read-only. The license, community, configuration
        /// and Pulse configuration boxes start hidden until OnUpdateUI sets them.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.sync_attribute_LiveHelpKey = new System.Windows.Forms.TextBox();
            this.sync_attribute_LiveHelpServer = new System.Windows.Forms.ComboBox();
            this.mPurchase = new System.Windows.Forms.Button();
            this.mOpenAdmin = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.mCommentBox = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.mCurrentConfiguration = new System.Windows.Forms.Label();
            this.tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            this.mRefresh = new System.Windows.Forms.Button();
            this.mServerBox = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.mDownloadingInformation = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.mLicenseBox = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.mCommunityBox = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.mSyncCommunity = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.mManageCommunity = new System.Windows.Forms.Button();
            this.mCommunityList = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.mCurrentLogin = new System.Windows.Forms.TextBox();
            this.mLoginBox = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.mForgetLogin = new System.Windows.Forms.Button();
            this.mLogin = new System.Windows.Forms.Button();
            this.mPulseConfigurationGroup = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel9 = new System.Windows.Forms.TableLayoutPanel();
            this.mRefreshPulseConfiguration = new System.Windows.Forms.Button();
            this.mPulseCurrentConfiguration = new System.Windows.Forms.Label();
            this.mAnalyticsTypePanel = new System.Windows.Forms.TableLayoutPanel();
            this.mAnalyticsOptions = new System.Windows.Forms.FlowLayoutPanel();
            this.label5 = new System.Windows.Forms.Label();
            this.sync_attribute_LiveHelpType = new System.Windows.Forms.ComboBox();
            this.mCentralPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.mCentralLogout = new System.Windows.Forms.Button();
            this.mCentralLogin = new System.Windows.Forms.Button();
            this.mCentralServerPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.label9 = new System.Windows.Forms.Label();
            this.sync_attribute_OutputAnalyticsServer = new System.Windows.Forms.TextBox();
            this.mCentralKeysOptionsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.label6 = new System.Windows.Forms.Label();
            this.mOutputAnalyticsLicense = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.mCentralKeyManagementPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.mCentralCreateKey = new System.Windows.Forms.Button();
            this.mCentralEditKey = new System.Windows.Forms.Button();
            this.mCentralManageKeys = new System.Windows.Forms.Button();
            this.sync_attribute_OutputAnalyticsKey = new System.Windows.Forms.ComboBox();
            this.mCommentBox.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            this.tableLayoutPanel8.SuspendLayout();
            this.mServerBox.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.mLicenseBox.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.mCommunityBox.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.mLoginBox.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.mPulseConfigurationGroup.SuspendLayout();
            this.tableLayoutPanel9.SuspendLayout();
            this.mAnalyticsTypePanel.SuspendLayout();
            this.mAnalyticsOptions.SuspendLayout();
            this.mCentralPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.mCentralServerPanel.SuspendLayout();
            this.mCentralKeysOptionsPanel.SuspendLayout();
            this.mCentralKeyManagementPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 3);
            this.label1.Margin = new System.Windows.Forms.Padding(3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(315, 25);
            this.label1.TabIndex = 3;
            this.label1.Text = "Feedback Service License Key:";
            // 
            // sync_attribute_LiveHelpKey
            // 
            this.sync_attribute_LiveHelpKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.sync_attribute_LiveHelpKey.Location = new System.Drawing.Point(3, 34);
            this.sync_attribute_LiveHelpKey.Name = "sync_attribute_LiveHelpKey";
            this.sync_attribute_LiveHelpKey.ReadOnly = true;
            this.sync_attribute_LiveHelpKey.Size = new System.Drawing.Size(542, 31);
            this.sync_attribute_LiveHelpKey.TabIndex = 4;
            // 
            // sync_attribute_LiveHelpServer
            // 
            this.sync_attribute_LiveHelpServer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.sync_attribute_LiveHelpServer.FormattingEnabled = true;
            this.sync_attribute_LiveHelpServer.Location = new System.Drawing.Point(3, 115);
            this.sync_attribute_LiveHelpServer.Name = "sync_attribute_LiveHelpServer";
            this.sync_attribute_LiveHelpServer.Size = new System.Drawing.Size(542, 33);
            this.sync_attribute_LiveHelpServer.TabIndex = 2;
            // 
            // mPurchase
            // 
            this.mPurchase.Location = new System.Drawing.Point(3, 3);
            this.mPurchase.Name = "mPurchase";
            this.mPurchase.Size = new System.Drawing.Size(140, 23);
            this.mPurchase.TabIndex = 6;
            this.mPurchase.Text = "Purchase Key...";
            // 
            // mOpenAdmin
            // 
            this.mOpenAdmin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mOpenAdmin.Location = new System.Drawing.Point(209, 3);
            this.mOpenAdmin.Name = "mOpenAdmin";
            this.mOpenAdmin.Size = new System.Drawing.Size(330, 23);
            this.mOpenAdmin.TabIndex = 2;
            this.mOpenAdmin.Text = "Configure with Feedback Explorer Application";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(3, 84);
            this.label8.Margin = new System.Windows.Forms.Padding(3);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(60, 25);
            this.label8.TabIndex = 1;
            this.label8.Text = "URL:";
            // 
            // mCommentBox
            // 
            this.mCommentBox.AutoSize = true;
            this.mCommentBox.Controls.Add(this.tableLayoutPanel7);
            this.mCommentBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mCommentBox.Location = new System.Drawing.Point(3, 844);
            this.mCommentBox.Name = "mCommentBox";
            this.mCommentBox.Size = new System.Drawing.Size(554, 96);
            this.mCommentBox.TabIndex = 3;
            this.mCommentBox.TabStop = false;
            this.mCommentBox.Text = "Current Configuration";
            this.mCommentBox.Visible = false;
            // 
            // tableLayoutPanel7
            // 
            this.tableLayoutPanel7.AutoSize = true;
            this.tableLayoutPanel7.ColumnCount = 1;
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel7.Controls.Add(this.mCurrentConfiguration, 0, 0);
            this.tableLayoutPanel7.Controls.Add(this.tableLayoutPanel8, 0, 1);
            this.tableLayoutPanel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel7.Location = new System.Drawing.Point(3, 27);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            this.tableLayoutPanel7.RowCount = 2;
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel7.Size = new System.Drawing.Size(548, 66);
            this.tableLayoutPanel7.TabIndex = 6;
            // 
            // mCurrentConfiguration
            // 
            this.mCurrentConfiguration.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.mCurrentConfiguration.AutoEllipsis = true;
            this.mCurrentConfiguration.AutoSize = true;
            this.mCurrentConfiguration.Location = new System.Drawing.Point(3, 3);
            this.mCurrentConfiguration.Margin = new System.Windows.Forms.Padding(3);
            this.mCurrentConfiguration.Name = "mCurrentConfiguration";
            this.mCurrentConfiguration.Size = new System.Drawing.Size(542, 25);
            this.mCurrentConfiguration.TabIndex = 0;
            // 
            // tableLayoutPanel8
            // 
            this.tableLayoutPanel8.AutoSize = true;
            this.tableLayoutPanel8.ColumnCount = 2;
            this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel8.Controls.Add(this.mOpenAdmin, 1, 0);
            this.tableLayoutPanel8.Controls.Add(this.mRefresh, 0, 0);
            this.tableLayoutPanel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel8.Location = new System.Drawing.Point(3, 34);
            this.tableLayoutPanel8.Name = "tableLayoutPanel8";
            this.tableLayoutPanel8.RowCount = 1;
            this.tableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel8.Size = new System.Drawing.Size(542, 29);
            this.tableLayoutPanel8.TabIndex = 1;
            // 
            // mRefresh
            // 
            this.mRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.mRefresh.Location = new System.Drawing.Point(3, 3);
            this.mRefresh.Name = "mRefresh";
            this.mRefresh.Size = new System.Drawing.Size(92, 23);
            this.mRefresh.TabIndex = 1;
            this.mRefresh.Text = "Refresh";
            // 
            // mServerBox
            // 
            this.mServerBox.AutoSize = true;
            this.mServerBox.Controls.Add(this.tableLayoutPanel1);
            this.mServerBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mServerBox.Location = new System.Drawing.Point(3, 381);
            this.mServerBox.MinimumSize = new System.Drawing.Size(0, 150);
            this.mServerBox.Name = "mServerBox";
            this.mServerBox.Size = new System.Drawing.Size(554, 150);
            this.mServerBox.TabIndex = 1;
            this.mServerBox.TabStop = false;
            this.mServerBox.Text = "Server";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.mDownloadingInformation, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.sync_attribute_LiveHelpServer, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.label8, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 27);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(548, 120);
            this.tableLayoutPanel1.TabIndex = 5;
            // 
            // mDownloadingInformation
            // 
            this.mDownloadingInformation.AutoEllipsis = true;
            this.mDownloadingInformation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mDownloadingInformation.Location = new System.Drawing.Point(3, 154);
            this.mDownloadingInformation.Margin = new System.Windows.Forms.Padding(3);
            this.mDownloadingInformation.Name = "mDownloadingInformation";
            this.mDownloadingInformation.Size = new System.Drawing.Size(542, 13);
            this.mDownloadingInformation.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Location = new System.Drawing.Point(3, 3);
            this.label2.Margin = new System.Windows.Forms.Padding(3);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(542, 75);
            this.label2.TabIndex = 0;
            this.label2.Text = "If your server supports secure transactions (SSL), make sure to include https:// in front of the URL. For example, https://myserver.mycompany.com.";
            // 
            // mLicenseBox
            // 
            this.mLicenseBox.AutoSize = true;
            this.mLicenseBox.Controls.Add(this.tableLayoutPanel4);
            this.mLicenseBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mLicenseBox.Location = new System.Drawing.Point(3, 624);
            this.mLicenseBox.Name = "mLicenseBox";
            this.mLicenseBox.Size = new System.Drawing.Size(554, 127);
            this.mLicenseBox.TabIndex = 2;
            this.mLicenseBox.TabStop = false;
            this.mLicenseBox.Text = "License";
            this.mLicenseBox.Visible = false;
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.AutoSize = true;
            this.tableLayoutPanel4.ColumnCount = 1;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.Controls.Add(this.sync_attribute_LiveHelpKey, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.tableLayoutPanel3, 0, 2);
            this.tableLayoutPanel4.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel4.Location = new System.Drawing.Point(3, 27);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 3;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.Size = new System.Drawing.Size(548, 97);
            this.tableLayoutPanel4.TabIndex = 6;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.AutoSize = true;
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(this.mPurchase, 1, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 68);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(548, 29);
            this.tableLayoutPanel3.TabIndex = 5;
            // 
            // mCommunityBox
            // 
            this.mCommunityBox.Controls.Add(this.tableLayoutPanel6);
            this.mCommunityBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mCommunityBox.Location = new System.Drawing.Point(3, 757);
            this.mCommunityBox.Name = "mCommunityBox";
            this.mCommunityBox.Size = new System.Drawing.Size(554, 81);
            this.mCommunityBox.TabIndex = 3;
            this.mCommunityBox.TabStop = false;
            this.mCommunityBox.Text = "Community";
            this.mCommunityBox.Visible = false;
            // 
            // tableLayoutPanel6
            // 
            this.tableLayoutPanel6.ColumnCount = 3;
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel6.Controls.Add(this.mSyncCommunity, 2, 1);
            this.tableLayoutPanel6.Controls.Add(this.label3, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this.mManageCommunity, 1, 1);
            this.tableLayoutPanel6.Controls.Add(this.mCommunityList, 0, 1);
            this.tableLayoutPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel6.Location = new System.Drawing.Point(3, 27);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            this.tableLayoutPanel6.RowCount = 2;
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel6.Size = new System.Drawing.Size(548, 51);
            this.tableLayoutPanel6.TabIndex = 6;
            // 
            // mSyncCommunity
            // 
            this.mSyncCommunity.Location = new System.Drawing.Point(437, 28);
            this.mSyncCommunity.Name = "mSyncCommunity";
            this.mSyncCommunity.Size = new System.Drawing.Size(108, 20);
            this.mSyncCommunity.TabIndex = 3;
            this.mSyncCommunity.Text = "Remap Topics";
            this.mSyncCommunity.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(142, 25);
            this.label3.TabIndex = 0;
            this.label3.Text = "Communities:";
            // 
            // mManageCommunity
            // 
            this.mManageCommunity.Location = new System.Drawing.Point(323, 28);
            this.mManageCommunity.Name = "mManageCommunity";
            this.mManageCommunity.Size = new System.Drawing.Size(108, 20);
            this.mManageCommunity.TabIndex = 2;
            this.mManageCommunity.Text = "Manage";
            this.mManageCommunity.UseVisualStyleBackColor = true;
            // 
            // mCommunityList
            // 
            this.mCommunityList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mCommunityList.FormattingEnabled = true;
            this.mCommunityList.Location = new System.Drawing.Point(3, 28);
            this.mCommunityList.Name = "mCommunityList";
            this.mCommunityList.Size = new System.Drawing.Size(208, 33);
            this.mCommunityList.TabIndex = 1;
            // 
            // label4
            // 
            this.label4.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(134, 25);
            this.label4.TabIndex = 3;
            this.label4.Text = "Current User";
            // 
            // mCurrentLogin
            // 
            this.mCurrentLogin.Location = new System.Drawing.Point(3, 28);
            this.mCurrentLogin.Name = "mCurrentLogin";
            this.mCurrentLogin.ReadOnly = true;
            this.mCurrentLogin.Size = new System.Drawing.Size(208, 31);
            this.mCurrentLogin.TabIndex = 4;
            // 
            // mLoginBox
            // 
            this.mLoginBox.Controls.Add(this.tableLayoutPanel2);
            this.mLoginBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mLoginBox.Location = new System.Drawing.Point(3, 537);
            this.mLoginBox.Name = "mLoginBox";
            this.mLoginBox.Size = new System.Drawing.Size(554, 81);
            this.mLoginBox.TabIndex = 2;
            this.mLoginBox.TabStop = false;
            this.mLoginBox.Text = "Community Login";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.mForgetLogin, 2, 1);
            this.tableLayoutPanel2.Controls.Add(this.label4, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.mLogin, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.mCurrentLogin, 0, 1);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 27);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(548, 51);
            this.tableLayoutPanel2.TabIndex = 5;
            // 
            // mForgetLogin
            // 
            this.mForgetLogin.Location = new System.Drawing.Point(437, 28);
            this.mForgetLogin.Name = "mForgetLogin";
            this.mForgetLogin.Size = new System.Drawing.Size(108, 20);
            this.mForgetLogin.TabIndex = 6;
            this.mForgetLogin.Text = "Logout";
            this.mForgetLogin.UseVisualStyleBackColor = true;
            // 
            // mLogin
            // 
            this.mLogin.Location = new System.Drawing.Point(323, 28);
            this.mLogin.Name = "mLogin";
            this.mLogin.Size = new System.Drawing.Size(108, 20);
            this.mLogin.TabIndex = 5;
            this.mLogin.Text = "Login";
            this.mLogin.UseVisualStyleBackColor = true;
            // 
            // mPulseConfigurationGroup
            // 
            this.mPulseConfigurationGroup.AutoSize = true;
            this.mPulseConfigurationGroup.Controls.Add(this.tableLayoutPanel9);
            this.mPulseConfigurationGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mPulseConfigurationGroup.Location = new System.Drawing.Point(3, 946);
            this.mPulseConfigurationGroup.Name = "mPulseConfigurationGroup";
            this.mPulseConfigurationGroup.Size = new System.Drawing.Size(554, 1);
            this.mPulseConfigurationGroup.TabIndex = 4;
            this.mPulseConfigurationGroup.TabStop = false;
            this.mPulseConfigurationGroup.Text = "Current Pulse Configuration";
            this.mPulseConfigurationGroup.Visible = false;
            // 
            // tableLayoutPanel9
            // 
            this.tableLayoutPanel9.ColumnCount = 1;
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel9.Controls.Add(this.mRefreshPulseConfiguration, 0, 1);
            this.tableLayoutPanel9.Controls.Add(this.mPulseCurrentConfiguration, 0, 0);
            this.tableLayoutPanel9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel9.Location = new System.Drawing.Point(3, 27);
            this.tableLayoutPanel9.Name = "tableLayoutPanel9";
            this.tableLayoutPanel9.RowCount = 2;
            this.tableLayoutPanel9.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel9.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel9.Size = new System.Drawing.Size(548, 0);
            this.tableLayoutPanel9.TabIndex = 6;
            // 
            // mRefreshPulseConfiguration
            // 
            this.mRefreshPulseConfiguration.Location = new System.Drawing.Point(3, -25);
            this.mRefreshPulseConfiguration.Name = "mRefreshPulseConfiguration";
            this.mRefreshPulseConfiguration.Size = new System.Drawing.Size(92, 23);
            this.mRefreshPulseConfiguration.TabIndex = 1;
            this.mRefreshPulseConfiguration.Text = "Refresh";
            // 
            // mPulseCurrentConfiguration
            // 
            this.mPulseCurrentConfiguration.AutoEllipsis = true;
            this.mPulseCurrentConfiguration.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mPulseCurrentConfiguration.Location = new System.Drawing.Point(3, 3);
            this.mPulseCurrentConfiguration.Margin = new System.Windows.Forms.Padding(3);
            this.mPulseCurrentConfiguration.Name = "mPulseCurrentConfiguration";
            this.mPulseCurrentConfiguration.Size = new System.Drawing.Size(542, 1);
            this.mPulseCurrentConfiguration.TabIndex = 0;
            // 
            // mAnalyticsTypePanel
            // 
            this.mAnalyticsTypePanel.AutoSize = true;
            this.mAnalyticsTypePanel.ColumnCount = 2;
            this.mAnalyticsTypePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 560F));
            this.mAnalyticsTypePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.mAnalyticsTypePanel.Controls.Add(this.mPulseConfigurationGroup, 0, 7);
            this.mAnalyticsTypePanel.Controls.Add(this.mCommunityBox, 0, 5);
            this.mAnalyticsTypePanel.Controls.Add(this.mCommentBox, 0, 6);
            this.mAnalyticsTypePanel.Controls.Add(this.mLicenseBox, 0, 4);
            this.mAnalyticsTypePanel.Controls.Add(this.mServerBox, 0, 2);
            this.mAnalyticsTypePanel.Controls.Add(this.mLoginBox, 0, 3);
            this.mAnalyticsTypePanel.Controls.Add(this.mAnalyticsOptions, 0, 0);
            this.mAnalyticsTypePanel.Controls.Add(this.mCentralPanel, 0, 1);
            this.mAnalyticsTypePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mAnalyticsTypePanel.Location = new System.Drawing.Point(0, 0);
            this.mAnalyticsTypePanel.Name = "mAnalyticsTypePanel";
            this.mAnalyticsTypePanel.RowCount = 8;
            this.mAnalyticsTypePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mAnalyticsTypePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mAnalyticsTypePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mAnalyticsTypePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mAnalyticsTypePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mAnalyticsTypePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mAnalyticsTypePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mAnalyticsTypePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mAnalyticsTypePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.mAnalyticsTypePanel.Size = new System.Drawing.Size(562, 649);
            this.mAnalyticsTypePanel.TabIndex = 5;
            // 
            // mAnalyticsOptions
            // 
            this.mAnalyticsOptions.AutoSize = true;
            this.mAnalyticsOptions.Controls.Add(this.label5);
            this.mAnalyticsOptions.Controls.Add(this.sync_attribute_LiveHelpType);
            this.mAnalyticsOptions.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.mAnalyticsOptions.Location = new System.Drawing.Point(3, 3);
            this.mAnalyticsOptions.Name = "mAnalyticsOptions";
            this.mAnalyticsOptions.Size = new System.Drawing.Size(275, 67);
            this.mAnalyticsOptions.TabIndex = 7;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(3, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(98, 25);
            this.label5.TabIndex = 5;
            this.label5.Text = "Provider:";
            // 
            // sync_attribute_LiveHelpType
            // 
            this.sync_attribute_LiveHelpType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.sync_attribute_LiveHelpType.FormattingEnabled = true;
            this.sync_attribute_LiveHelpType.Location = new System.Drawing.Point(0, 31);
            this.sync_attribute_LiveHelpType.Margin = new System.Windows.Forms.Padding(0, 6, 3, 3);
            this.sync_attribute_LiveHelpType.Name = "sync_attribute_LiveHelpType";
            this.sync_attribute_LiveHelpType.Size = new System.Drawing.Size(272, 33);
            this.sync_attribute_LiveHelpType.TabIndex = 6;
            // 
            // mCentralPanel
            // 
            this.mCentralPanel.AutoSize = true;
            this.mCentralPanel.Controls.Add(this.panel1);
            this.mCentralPanel.Controls.Add(this.mCentralServerPanel);
            this.mCentralPanel.Controls.Add(this.mCentralKeysOptionsPanel);
            this.mCentralPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.mCentralPanel.Location = new System.Drawing.Point(0, 76);
            this.mCentralPanel.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.mCentralPanel.Name = "mCentralPanel";
            this.mCentralPanel.Size = new System.Drawing.Size(289, 299);
            this.mCentralPanel.TabIndex = 8;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.mCentralLogout);
            this.panel1.Controls.Add(this.mCentralLogin);
            this.panel1.Location = new System.Drawing.Point(2, 3);
            this.panel1.Margin = new System.Windows.Forms.Padding(2, 3, 3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(275, 28);
            this.panel1.TabIndex = 0;
            // 
            // mCentralLogout
            // 
            this.mCentralLogout.Location = new System.Drawing.Point(0, 0);
            this.mCentralLogout.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.mCentralLogout.Name = "mCentralLogout";
            this.mCentralLogout.Size = new System.Drawing.Size(75, 23);
            this.mCentralLogout.TabIndex = 1;
            this.mCentralLogout.Text = "Logout";
            this.mCentralLogout.UseVisualStyleBackColor = true;
            // 
            // mCentralLogin
            // 
            this.mCentralLogin.Location = new System.Drawing.Point(0, 0);
            this.mCentralLogin.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.mCentralLogin.Name = "mCentralLogin";
            this.mCentralLogin.Size = new System.Drawing.Size(75, 23);
            this.mCentralLogin.TabIndex = 0;
            this.mCentralLogin.Text = "Login";
            this.mCentralLogin.UseVisualStyleBackColor = true;
            // 
            // mCentralServerPanel
            // 
            this.mCentralServerPanel.AutoSize = true;
            this.mCentralServerPanel.Controls.Add(this.label9);
            this.mCentralServerPanel.Controls.Add(this.sync_attribute_OutputAnalyticsServer);
            this.mCentralServerPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.mCentralServerPanel.Location = new System.Drawing.Point(3, 37);
            this.mCentralServerPanel.Name = "mCentralServerPanel";
            this.mCentralServerPanel.Size = new System.Drawing.Size(275, 65);
            this.mCentralServerPanel.TabIndex = 1;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(0, 3);
            this.label9.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(157, 25);
            this.label9.TabIndex = 1;
            this.label9.Text = "Flare Online Api Url:";
            // 
            // sync_attribute_OutputAnalyticsServer
            // 
            this.sync_attribute_OutputAnalyticsServer.Location = new System.Drawing.Point(0, 31);
            this.sync_attribute_OutputAnalyticsServer.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.sync_attribute_OutputAnalyticsServer.Name = "sync_attribute_OutputAnalyticsServer";
            this.sync_attribute_OutputAnalyticsServer.ReadOnly = true;
            this.sync_attribute_OutputAnalyticsServer.Size = new System.Drawing.Size(272, 31);
            this.sync_attribute_OutputAnalyticsServer.TabIndex = 1;
            // 
            // mCentralKeysOptionsPanel
            // 
            this.mCentralKeysOptionsPanel.AutoSize = true;
            this.mCentralKeysOptionsPanel.Controls.Add(this.label6);
            this.mCentralKeysOptionsPanel.Controls.Add(this.mOutputAnalyticsLicense);
            this.mCentralKeysOptionsPanel.Controls.Add(this.label7);
            this.mCentralKeysOptionsPanel.Controls.Add(this.mCentralKeyManagementPanel);
            this.mCentralKeysOptionsPanel.Controls.Add(this.sync_attribute_OutputAnalyticsKey);
            this.mCentralKeysOptionsPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.mCentralKeysOptionsPanel.Location = new System.Drawing.Point(3, 111);
            this.mCentralKeysOptionsPanel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.mCentralKeysOptionsPanel.Name = "mCentralKeysOptionsPanel";
            this.mCentralKeysOptionsPanel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 6);
            this.mCentralKeysOptionsPanel.Size = new System.Drawing.Size(283, 182);
            this.mCentralKeysOptionsPanel.TabIndex = 7;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(0, 3);
            this.label6.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(168, 25);
            this.label6.TabIndex = 2;
            this.label6.Text = "Flare Online License:";
            // 
            // mOutputAnalyticsLicense
            // 
            this.mOutputAnalyticsLicense.Location = new System.Drawing.Point(0, 34);
            this.mOutputAnalyticsLicense.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.mOutputAnalyticsLicense.Name = "mOutputAnalyticsLicense";
            this.mOutputAnalyticsLicense.ReadOnly = true;
            this.mOutputAnalyticsLicense.Size = new System.Drawing.Size(272, 31);
            this.mOutputAnalyticsLicense.TabIndex = 3;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(0, 74);
            this.label7.Margin = new System.Windows.Forms.Padding(0, 6, 3, 3);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(55, 25);
            this.label7.TabIndex = 4;
            this.label7.Text = "Key:";
            // 
            // mCentralKeyManagementPanel
            // 
            this.mCentralKeyManagementPanel.Controls.Add(this.mCentralCreateKey);
            this.mCentralKeyManagementPanel.Controls.Add(this.mCentralEditKey);
            this.mCentralKeyManagementPanel.Controls.Add(this.mCentralManageKeys);
            this.mCentralKeyManagementPanel.Location = new System.Drawing.Point(0, 105);
            this.mCentralKeyManagementPanel.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.mCentralKeyManagementPanel.Name = "mCentralKeyManagementPanel";
            this.mCentralKeyManagementPanel.Size = new System.Drawing.Size(280, 29);
            this.mCentralKeyManagementPanel.TabIndex = 5;
            // 
            // mCentralCreateKey
            // 
            this.mCentralCreateKey.Location = new System.Drawing.Point(0, 3);
            this.mCentralCreateKey.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.mCentralCreateKey.Name = "mCentralCreateKey";
            this.mCentralCreateKey.Size = new System.Drawing.Size(75, 23);
            this.mCentralCreateKey.TabIndex = 0;
            this.mCentralCreateKey.Text = "Create";
            this.mCentralCreateKey.UseVisualStyleBackColor = true;
            // 
            // mCentralEditKey
            // 
            this.mCentralEditKey.Location = new System.Drawing.Point(81, 3);
            this.mCentralEditKey.Name = "mCentralEditKey";
            this.mCentralEditKey.Size = new System.Drawing.Size(75, 23);
            this.mCentralEditKey.TabIndex = 1;
            this.mCentralEditKey.Text = "Edit";
            this.mCentralEditKey.UseVisualStyleBackColor = true;
            // 
            // mCentralManageKeys
            // 
            this.mCentralManageKeys.Location = new System.Drawing.Point(162, 3);
            this.mCentralManageKeys.Name = "mCentralManageKeys";
            this.mCentralManageKeys.Size = new System.Drawing.Size(110, 23);
            this.mCentralManageKeys.TabIndex = 2;
            this.mCentralManageKeys.Text = "Manage Keys";
            this.mCentralManageKeys.UseVisualStyleBackColor = true;
            // 
            // sync_attribute_OutputAnalyticsKey
            // 
            this.sync_attribute_OutputAnalyticsKey.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.sync_attribute_OutputAnalyticsKey.FormattingEnabled = true;
            this.sync_attribute_OutputAnalyticsKey.Location = new System.Drawing.Point(0, 140);
            this.sync_attribute_OutputAnalyticsKey.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.sync_attribute_OutputAnalyticsKey.Name = "sync_attribute_OutputAnalyticsKey";
            this.sync_attribute_OutputAnalyticsKey.Size = new System.Drawing.Size(272, 33);
            this.sync_attribute_OutputAnalyticsKey.TabIndex = 6;
            // 
            // LiveHelpTargetDialogPage
            // 
            this.ClientSize = new System.Drawing.Size(562, 649);
            this.Controls.Add(this.mAnalyticsTypePanel);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(588, 720);
            this.Name = "LiveHelpTargetDialogPage";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Analytics";
            this.mCommentBox.ResumeLayout(false);
            this.mCommentBox.PerformLayout();
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel7.PerformLayout();
            this.tableLayoutPanel8.ResumeLayout(false);
            this.mServerBox.ResumeLayout(false);
            this.mServerBox.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.mLicenseBox.ResumeLayout(false);
            this.mLicenseBox.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.mCommunityBox.ResumeLayout(false);
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel6.PerformLayout();
            this.mLoginBox.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.mPulseConfigurationGroup.ResumeLayout(false);
            this.tableLayoutPanel9.ResumeLayout(false);
            this.mAnalyticsTypePanel.ResumeLayout(false);
            this.mAnalyticsTypePanel.PerformLayout();
            this.mAnalyticsOptions.ResumeLayout(false);
            this.mAnalyticsOptions.PerformLayout();
            this.mCentralPanel.ResumeLayout(false);
            this.mCentralPanel.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.mCentralServerPanel.ResumeLayout(false);
            this.mCentralServerPanel.PerformLayout();
            this.mCentralKeysOptionsPanel.ResumeLayout(false);
            this.mCentralKeysOptionsPanel.PerformLayout();
            this.mCentralKeyManagementPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// View of the PulseOrFeedback server. None means no server or a failed connection.
        /// Feedback is a key-based feedback server. Pulse means communities were loaded with valid
        /// credentials. Login is a Pulse server whose credentials are missing or were rejected.
        /// OnUpdateUI shows the login, community and Pulse configuration boxes only in Pulse or
        /// Login.
        /// </summary>
        public enum ServerView
        {
            None,
            Feedback,
            Pulse,
            Login,
        }
    }
}
