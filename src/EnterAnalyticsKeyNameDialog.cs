/*
 * A fixed-size dialog asks for an analytics key's name and a multi-line description, read and set
 * through KeyName and Description. OK closes it only when the name holds non-blank text. The
 * description is never checked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TELTATRO.AppKit;

namespace TELTATRO.LiveHelpFlareIntegrationKit
{
    /// <summary>
    /// Asks for the name and description of an analytics key.
    /// </summary>
    public class EnterAnalyticsKeyNameDialog : Dialog
    {
        private TextBox mKeyName;
        private TextBox mDescription;
        private Label mKeyNameLabel;
        private Label mDescriptionLabel;
        private Button mOK;
        private Button mCancel;

        public EnterAnalyticsKeyNameDialog()
        {
            InitializeComponent();
        }

        public string KeyName
        {
            get { return mKeyName.Text; }
            set { mKeyName.Text = value; }
        }

        public string Description
        {
            get { return mDescription.Text; }
            set { mDescription.Text = value; }
        }

        public override void InitLocalizedStrings()
        {
            base.InitLocalizedStrings();
            Text = S.Get(173, "Analytics Key");
            mKeyNameLabel.Text = S.Get(174, "Name:");
            mDescriptionLabel.Text = S.Get(175, "Description:");
            mOK.Text = SharedStrings.DialogOK;
            mCancel.Text = SharedStrings.DialogCancel;
        }

        protected override void OnValidateInput(CancelEventArgs e)
        {
            base.OnValidateInput(e);
            // The label text without its trailing colons names the field in the error message,
            // e.g. "Name:" gives "Name".
            if (!e.Cancel && !ValidateNonEmpty(mKeyName, S.Get(174, "Name:").TrimEnd(':')))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The 60-pixel multi-line description box pushes the buttons down to 110 and makes the
        /// client area 146 pixels high.
        /// </summary>
        private void InitializeComponent()
        {
            mKeyNameLabel = new Label { Location = new Point(12, 15), Size = new Size(90, 20) };
            mKeyName = new TextBox { Name = "mKeyName", Location = new Point(105, 12), Size = new Size(280, 20) };
            mDescriptionLabel = new Label { Location = new Point(12, 43), Size = new Size(90, 20) };
            mDescription = new TextBox { Name = "mDescription", Location = new Point(105, 40), Size = new Size(280, 60), Multiline = true };
            mOK = new Button { Name = "mOK", DialogResult = DialogResult.OK, Location = new Point(229, 110), Size = new Size(75, 25) };
            mCancel = new Button { Name = "mCancel", DialogResult = DialogResult.Cancel, Location = new Point(310, 110), Size = new Size(75, 25) };
            Controls.AddRange(new Control[] { mKeyNameLabel, mKeyName, mDescriptionLabel, mDescription, mOK, mCancel });
            AcceptButton = mOK;
            CancelButton = mCancel;
            ClientSize = new Size(397, 146);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            Name = "EnterAnalyticsKeyNameDialog";
        }
    }
}
