/*
 * A small dialog edits a community's name and published URL through NameText and Url. Each UI
 * update enables the URL box only when ServerVersion is at least
 * PulseCommon.smCommunityUrlVersion. On OK the name must hold non-blank text, or the dialog stays
 * open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.LiveHelpCommonKit;

namespace TELTATRO.LiveHelpFlareIntegrationKit
{
    /// <summary>
    /// Asks for a community's name and published URL. The URL is only offered for servers at
    /// PulseCommon.smCommunityUrlVersion or later.
    /// </summary>
    public class EditCommunityDialog : Dialog
    {
        private TextBox mName;
        private TextBox mUrl;
        private Label mNameLabel;
        private Label mUrlLabel;
        private Button mOK;
        private Button mCancel;

        public EditCommunityDialog()
        {
            InitializeComponent();
            // The title is set here, once, rather than in InitLocalizedStrings with the other
            // texts.
            Text = S.Get(141, "Edit Community");
        }

        public string NameText
        {
            get { return mName.Text; }
            set { mName.Text = value; }
        }

        public string Url
        {
            get { return mUrl.Text; }
            set { mUrl.Text = value; }
        }

        /// <summary>
        /// Defaults to 0, so the URL box stays disabled unless the caller sets a version that
        /// reaches the threshold.
        /// </summary>
        public int ServerVersion { get; set; }

        public override void InitLocalizedStrings()
        {
            base.InitLocalizedStrings();
            mNameLabel.Text = S.Get(125, "Name") + ":";
            mUrlLabel.Text = S.Get(142, "Published Url") + ":";
            mOK.Text = SharedStrings.DialogOK;
            mCancel.Text = SharedStrings.DialogCancel;
        }

        protected override void OnUpdateUI(Control c)
        {
            base.OnUpdateUI(c);
            // Disabling does not clear the box, so Url still returns any text the caller set
            // before.
            mUrl.Enabled = ServerVersion >= PulseCommon.smCommunityUrlVersion;
        }

        protected override void OnValidateInput(CancelEventArgs e)
        {
            base.OnValidateInput(e);
            // The name check is skipped once an earlier validator has cancelled, so only one error
            // is shown. ValidateNonEmpty trims the text, so a name of only spaces fails.
            if (!e.Cancel && !ValidateNonEmpty(mName, S.Get(125, "Name")))
            {
                e.Cancel = true;
            }
        }

        private void InitializeComponent()
        {
            mNameLabel = new Label { Location = new Point(12, 15), Size = new Size(90, 20) };
            mName = new TextBox { Name = "mName", Location = new Point(105, 12), Size = new Size(280, 20) };
            mUrlLabel = new Label { Location = new Point(12, 43), Size = new Size(90, 20) };
            mUrl = new TextBox { Name = "mUrl", Location = new Point(105, 40), Size = new Size(280, 20) };
            mOK = new Button { Name = "mOK", DialogResult = DialogResult.OK, Location = new Point(229, 72), Size = new Size(75, 25) };
            mCancel = new Button { Name = "mCancel", DialogResult = DialogResult.Cancel, Location = new Point(310, 72), Size = new Size(75, 25) };
            Controls.AddRange(new Control[] { mNameLabel, mName, mUrlLabel, mUrl, mOK, mCancel });
            AcceptButton = mOK;
            CancelButton = mCancel;
            ClientSize = new Size(397, 108);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            Name = "EditCommunityDialog";
        }
    }
}
