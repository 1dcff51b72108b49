/*
 * A fixed-size dialog tells the author that Feedback Explorer is missing and offers its download
 * page. The constructor builds the controls and InitLocalizedStrings gives them their texts. A
 * click on Download opens the page and leaves the dialog open, while Close cancels it.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using TELTATRO.AppKit;

namespace TELTATRO.LiveHelpFlareIntegrationKit
{
    /// <summary>
    /// Tells the author that the Feedback Explorer application is not installed and offers its
    /// download page.
    /// </summary>
    public class DownloadFeedbackExplorerDialog : Dialog
    {
        /// <summary>
        /// The URL is printed and then passed to Process.Start. A failure to start it is reported
        /// through UA and does not leave the click handler.
        /// </summary>
        public const string DownloadUrl = "https://vendor.example/feedback-explorer/download";

        private Label mMessage;
        private Button mDownload;
        private Button mClose;

        public DownloadFeedbackExplorerDialog()
        {
            InitializeComponent();
        }

        public override void InitLocalizedStrings()
        {
            base.InitLocalizedStrings();
            Text = S.Get(19, "Feedback Explorer");
            mMessage.Text = S.Get(20, "The Feedback Explorer application is not installed. Download and install it to configure your Feedback server.");
            mDownload.Text = S.Get(21, "Download...");
            mClose.Text = S.Get(22, "Close");
        }

        protected override bool OnControlClicked(Control c)
        {
            if (c == mDownload)
            {
                Console.WriteLine(DownloadUrl);
                try
                {
                    Process.Start(DownloadUrl);
                }
                catch (Exception ex)
                {
                    UA.ReportException(ex.Message);
                }
                // Returning true marks the click as handled, so the base handler never sees the
                // Download button.
                return true;
            }
            return base.OnControlClicked(c);
        }

        /// <summary>
        /// AcceptButton makes Enter act as Download, and Escape acts as Close. The texts are filled
        /// in later by InitLocalizedStrings.
        /// </summary>
        private void InitializeComponent()
        {
            mMessage = new Label { Name = "mMessage", Location = new Point(12, 12), Size = new Size(373, 50) };
            mDownload = new Button { Name = "mDownload", Location = new Point(229, 70), Size = new Size(75, 25) };
            mClose = new Button { Name = "mClose", DialogResult = DialogResult.Cancel, Location = new Point(310, 70), Size = new Size(75, 25) };
            Controls.AddRange(new Control[] { mMessage, mDownload, mClose });
            AcceptButton = mDownload;
            CancelButton = mClose;
            ClientSize = new Size(397, 106);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            Name = "DownloadFeedbackExplorerDialog";
        }
    }
}
