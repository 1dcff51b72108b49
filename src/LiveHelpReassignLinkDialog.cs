/*
 * Pairs a TOC topic with a community topic by picking one entry from a filtered list of sync
 * topics. The caller sets DialogSelectMode, SyncTopics and the current TocTopic and CommunityTopic
 * before showing the dialog. Init fills the combo with a None entry plus the topics that fit the
 * mode. Picking an entry stores it in TocTopic in AddTopic mode, or in CommunityTopic otherwise,
 * and refreshes the matching read-only text boxes. OK is refused while TocTopic is null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;


namespace TELTATRO.LiveHelpFlareIntegrationKit
{
    public class LiveHelpReassignLinkDialog : TELTATRO.AppKit.Dialog
    {
        #region Members
        #endregion

        #region Properties
        /// <summary>
        /// Sets both which topics are listed and which side a pick fills. In SyncTopic mode, for
        /// example, AddTopic and DeleteTopic topics are listed and the pick goes to CommunityTopic.
        /// </summary>
        public SyncAction DialogSelectMode
        {
            get { return mDialogSelectMode; }
            set { mDialogSelectMode = value; }
        }
        #endregion

        #region Constructor
        public LiveHelpReassignLinkDialog()
        {
            InitializeComponent();
            HelpSystemCSHID = "Reassign_Community_Link_Dialog";
        }
        #endregion

        #region Operations
        #endregion

        private SyncAction mDialogSelectMode;
        
        public LiveHelpSyncTopic TocTopic { get; set; }
        public LiveHelpSyncTopic CommunityTopic { get; set; }
        /// <summary>
        /// Must be non-null outside preview mode, because init calls FindAll on it.
        /// </summary>
        public List<LiveHelpSyncTopic> SyncTopics {get; set;}
        #region Form Operations
        public override void InitLocalizedStrings()
        {
            base.InitLocalizedStrings();
            this.mTocGroup.Text = S.Get(36, "TOC Link");
            this.mCommunityGroup.Text = S.Get(46, "Community Link");
            this.label1.Text = S.Get(47, "Title");
            this.label2.Text = S.Get(48, "Link");
            this.label3.Text = S.Get(48, "Link");
            this.label4.Text = S.Get(47, "Title");
            this.mCancel.Text = TELTATRO.AppKit.SharedStrings.DialogCancel;
            this.mOK.Text = TELTATRO.AppKit.SharedStrings.DialogOK;
            this.mSelectLinkLabel.Text = S.Get(49, "Select Link");
            this.groupBox1.Text = S.Get(50, "Topic Links");
            this.Text = S.Get(51, "Reassign Community Link");
        }

        /// <summary>
        /// The as cast gives null for any item that is not a LiveHelpSyncTopic, such as the None
        /// entry's "$default$" string, so picking None clears the side chosen by the mode.
        /// </summary>
        void SetSelectedLink()
        {
            LiveHelpSyncTopic selectedTopic = GetControl(this.mSyncTopicsList) as LiveHelpSyncTopic;
            if (DialogSelectMode == SyncAction.AddTopic)
            {
                this.TocTopic = selectedTopic;
                SetTocText(this.TocTopic);
            }
            else
            {
                this.CommunityTopic = selectedTopic;
                SetCommunityText(this.CommunityTopic);
            }
        }

        /// <summary>
        /// A null topic shows an empty title and link instead of leaving stale text.
        /// </summary>
        void SetTocText(LiveHelpSyncTopic topic)
        {
            if (topic == null)
            {
                SetTocText(string.Empty, string.Empty);
                return;
            }
            SetTocText(topic.Title, topic.Link);
        }

        void SetTocText(string title, string link)
        {
            this.mTocTitle.Text = title;
            this.mTocLink.Text = link;
        }

        void SetCommunityText(LiveHelpSyncTopic topic)
        {
            if (topic == null)
            {
                SetCommunityText(string.Empty, string.Empty);
                return;
            }
            SetCommunityText(topic.Title, topic.Link);
        }

        void SetCommunityText(string title, string link)
        {
            this.mCommunityTitle.Text = title;
            this.mCommunityLink.Text = link;
        }

        /// <summary>
        /// In preview mode, returns before touching SyncTopics. Otherwise shows the pair passed in,
        /// then lists None at index 0 followed by the filtered topics, each shown as "Title -
        /// Link".
        /// </summary>
        protected override void OnDialogInit(EventArgs e)
        {
            base.OnDialogInit(e);
            if (this.PreviewMode)
            {
                return;
            }

            SetTocText(this.TocTopic);
            SetCommunityText(this.CommunityTopic);

            List<LiveHelpSyncTopic> availableLinks = null;
            if (DialogSelectMode == SyncAction.SyncTopic)
            {
                availableLinks = SyncTopics.FindAll(a => a.Action == SyncAction.AddTopic || a.Action == SyncAction.DeleteTopic);
            }
            else
            {
                // For any mode other than SyncTopic, only topics whose Action equals the mode are
                // offered; with DeleteTopic, for example, only deleted topics appear.
                availableLinks = SyncTopics.FindAll(a => a.Action == DialogSelectMode);
            }
            this.AddList(this.mSyncTopicsList, "$default$", S.Get(52, "None"));
            foreach (LiveHelpSyncTopic topic in availableLinks)
            {
                this.AddList(this.mSyncTopicsList, topic, string.Format("{0} - {1}", topic.Title, topic.Link));
            }

            // Initialize to None.
            this.mSyncTopicsList.SelectedIndex = 0;
        }

        /// <summary>
        /// Only changes in the topic combo are handled here; other controls go to the base class.
        /// </summary>
        protected override void OnSelectedIndexChanged(Control c)
        {
            if (c == this.mSyncTopicsList)
            {
                SetSelectedLink();
            }
            else
            {
                base.OnSelectedIndexChanged(c);
            }
        }

        
        protected override void OnUpdateUI(Control c)
        {
            base.OnUpdateUI(c);
        }

        /// <summary>
        /// Blocks OK while TocTopic is null. In AddTopic mode, picking a topic sets it. In other
        /// modes a pick fills CommunityTopic, so TocTopic must come from the caller.
        /// </summary>
        protected override void OnValidateInput(System.ComponentModel.CancelEventArgs e)
        {

            if (this.TocTopic == null)
            {
                this.UA.ReportWarning(S.Get(124, "Select a topic"));
                base.ShowValidationError(this.mSyncTopicsList);
                e.Cancel = true;
            }
            else
            {
                base.OnValidateInput(e);
            }
        }
        #endregion
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The title and link boxes are disabled and only display values; label5's text is loaded
        /// from the form's resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LiveHelpReassignLinkDialog));
            this.mTocGroup = new System.Windows.Forms.GroupBox();
            this.mCommunityGroup = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.mTocTitle = new System.Windows.Forms.TextBox();
            this.mTocLink = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.mCommunityLink = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.mCommunityTitle = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.mCancel = new System.Windows.Forms.Button();
            this.mOK = new System.Windows.Forms.Button();
            this.mSelectLinkLabel = new System.Windows.Forms.Label();
            this.mSyncTopicsList = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.mTocGroup.SuspendLayout();
            this.mCommunityGroup.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mTocGroup
            // 
            this.mTocGroup.Controls.Add(this.mTocLink);
            this.mTocGroup.Controls.Add(this.label2);
            this.mTocGroup.Controls.Add(this.mTocTitle);
            this.mTocGroup.Controls.Add(this.label1);
            this.mTocGroup.Location = new System.Drawing.Point(12, 152);
            this.mTocGroup.Name = "mTocGroup";
            this.mTocGroup.Size = new System.Drawing.Size(308, 124);
            this.mTocGroup.TabIndex = 0;
            this.mTocGroup.TabStop = false;
            this.mTocGroup.Text = "TOC Link";
            // 
            // mCommunityGroup
            //
            this.mCommunityGroup.Controls.Add(this.mCommunityLink);
            this.mCommunityGroup.Controls.Add(this.label3);
            this.mCommunityGroup.Controls.Add(this.mCommunityTitle);
            this.mCommunityGroup.Controls.Add(this.label4);
            this.mCommunityGroup.Location = new System.Drawing.Point(326, 152);
            this.mCommunityGroup.Name = "mCommunityGroup";
            this.mCommunityGroup.Size = new System.Drawing.Size(307, 124);
            this.mCommunityGroup.TabIndex = 1;
            this.mCommunityGroup.TabStop = false;
            this.mCommunityGroup.Text = "Community Link";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 23);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(27, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Title";
            // 
            // mTocTitle
            // 
            this.mTocTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mTocTitle.Enabled = false;
            this.mTocTitle.Location = new System.Drawing.Point(16, 42);
            this.mTocTitle.Name = "mTocTitle";
            this.mTocTitle.Size = new System.Drawing.Size(277, 20);
            this.mTocTitle.TabIndex = 1;
            // 
            // mTocLink
            // 
            this.mTocLink.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mTocLink.Enabled = false;
            this.mTocLink.Location = new System.Drawing.Point(16, 90);
            this.mTocLink.Name = "mTocLink";
            this.mTocLink.Size = new System.Drawing.Size(277, 20);
            this.mTocLink.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(13, 71);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(27, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Link";
            // 
            // mCommunityLink
            // 
            this.mCommunityLink.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mCommunityLink.Enabled = false;
            this.mCommunityLink.Location = new System.Drawing.Point(18, 90);
            this.mCommunityLink.Name = "mCommunityLink";
            this.mCommunityLink.Size = new System.Drawing.Size(276, 20);
            this.mCommunityLink.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(15, 71);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(27, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "Link";
            // 
            // mCommunityTitle
            // 
            this.mCommunityTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mCommunityTitle.Enabled = false;
            this.mCommunityTitle.Location = new System.Drawing.Point(18, 42);
            this.mCommunityTitle.Name = "mCommunityTitle";
            this.mCommunityTitle.Size = new System.Drawing.Size(276, 20);
            this.mCommunityTitle.TabIndex = 1;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(15, 23);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(27, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Title";
            // 
            // mCancel
            // 
            this.mCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.mCancel.Location = new System.Drawing.Point(551, 289);
            this.mCancel.Name = "mCancel";
            this.mCancel.Size = new System.Drawing.Size(83, 26);
            this.mCancel.TabIndex = 3;
            this.mCancel.Text = "Cancel";
            this.mCancel.UseVisualStyleBackColor = true;
            // 
            // mOK
            // 
            this.mOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.mOK.Location = new System.Drawing.Point(462, 289);
            this.mOK.Name = "mOK";
            this.mOK.Size = new System.Drawing.Size(83, 26);
            this.mOK.TabIndex = 2;
            this.mOK.Text = "OK";
            this.mOK.UseVisualStyleBackColor = true;
            // 
            // mSelectLinkLabel
            // 
            this.mSelectLinkLabel.AutoSize = true;
            this.mSelectLinkLabel.Location = new System.Drawing.Point(13, 22);
            this.mSelectLinkLabel.Name = "mSelectLinkLabel";
            this.mSelectLinkLabel.Size = new System.Drawing.Size(60, 13);
            this.mSelectLinkLabel.TabIndex = 0;
            this.mSelectLinkLabel.Text = "Select Link";
            // 
            // mSyncTopicsList
            // 
            this.mSyncTopicsList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mSyncTopicsList.FormattingEnabled = true;
            this.mSyncTopicsList.Location = new System.Drawing.Point(16, 40);
            this.mSyncTopicsList.Name = "mSyncTopicsList";
            this.mSyncTopicsList.Size = new System.Drawing.Size(593, 21);
            this.mSyncTopicsList.TabIndex = 5;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.mSelectLinkLabel);
            this.groupBox1.Controls.Add(this.mSyncTopicsList);
            this.groupBox1.Location = new System.Drawing.Point(12, 72);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(623, 74);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Topic Links";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(12, 9);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(622, 55);
            this.label5.TabIndex = 7;
            this.label5.Text = resources.GetString("label5.Text");
            // 
            // LiveHelpReassignLinkDialog
            //
            this.AcceptButton = this.mOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this.mCancel;
            this.ClientSize = new System.Drawing.Size(647, 327);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.mOK);
            this.Controls.Add(this.mCancel);
            this.Controls.Add(this.mCommunityGroup);
            this.Controls.Add(this.mTocGroup);
            this.Name = "LiveHelpReassignLinkDialog";
            this.Text = "Reassign Community Link";
            this.mTocGroup.ResumeLayout(false);
            this.mTocGroup.PerformLayout();
            this.mCommunityGroup.ResumeLayout(false);
            this.mCommunityGroup.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox mTocGroup;
        private System.Windows.Forms.TextBox mTocLink;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox mTocTitle;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox mCommunityGroup;
        private System.Windows.Forms.TextBox mCommunityLink;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox mCommunityTitle;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button mCancel;
        private System.Windows.Forms.Button mOK;
        private System.Windows.Forms.Label mSelectLinkLabel;
        private System.Windows.Forms.ComboBox mSyncTopicsList;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label5;
    }

}
