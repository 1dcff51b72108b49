// Stand-in for AppKit's ThreadProgressDialog: runs BackgroundJob off the UI thread behind a
// marquee bar; closes with OK when the job ends, Cancel when the user cancels, Abort when it threw.
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    public class ThreadProgressDialog : Dialog
    {
        readonly Button mCancel = new Button { Text = SharedStrings.DialogCancel, DialogResult = DialogResult.Cancel };

        public ThreadProgressDialog()
        {
            Text = "Working...";
            ClientSize = new Size(320, 80);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            Controls.Add(new ProgressBar { Style = ProgressBarStyle.Marquee, Bounds = new Rectangle(12, 12, 296, 20) });
            mCancel.Bounds = new Rectangle(233, 44, 75, 25);
            Controls.Add(mCancel);
            CancelButton = mCancel;
        }

        public event EventHandler BackgroundJob;

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Thread thread = new Thread(() =>
            {
                Exception error = null;
                try
                {
                    BackgroundJob?.Invoke(this, EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                try
                {
                    BeginInvoke((Action)(() =>
                    {
                        if (IsDisposed || DialogResult == DialogResult.Cancel)
                        {
                            return;
                        }
                        if (error != null)
                        {
                            UA.ReportException(error.Message);
                        }
                        DialogResult = error == null ? DialogResult.OK : DialogResult.Abort;
                    }));
                }
                catch (InvalidOperationException)
                {
                    // Cancelled and disposed before the job ended.
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }
    }
}
