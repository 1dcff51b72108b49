// Stand-ins for the Feedback Explorer client's application launcher and its purchase dialogs.
// No purchase can be made here: the purchase dialog always answers unpaid.
using System;
using System.Diagnostics;
using System.Windows.Forms;
using TELTATRO.CoreKit;

namespace Service.FeedbackExplorer.Client
{
    public class UserAssistent
    {
        public UserAssistent(Control owner)
        {
        }

        /// <summary>Starts the application at application with the file to open (under Mono for an .exe off Windows).</summary>
        public bool TryOpenRemoteFile(string product, IUrl application, IUrl file)
        {
            string program = application.ToString();
            string arguments = "\"" + file + "\"";
            if (program.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) && Environment.OSVersion.Platform == PlatformID.Unix)
            {
                arguments = "\"" + program + "\" " + arguments;
                program = "mono";
            }
            Process process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false });
            return process != null;
        }
    }

    public class PurchaseLicenseDialog : IDisposable
    {
        public string License { get; private set; }

        public DialogResult Run(IWin32Window owner)
        {
            MessageBox.Show(owner, "Licences cannot be purchased here.");
            return DialogResult.Cancel;
        }

        public void Dispose()
        {
        }
    }

    public class AcceptEulaDialog : IDisposable
    {
        public string FeedbackKey { get; set; }

        public DialogResult Run(IWin32Window owner) => DialogResult.Cancel;

        public void Dispose()
        {
        }
    }
}
