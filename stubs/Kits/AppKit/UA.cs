// Stand-in for AppKit's user alerts: each message goes to standard output and to a message box,
// or to Handler when one is set (tests answer there instead of a modal box).
using System;
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    public class UA
    {
        string mPending;

        /// <summary>Receives each message instead of a message box; its answer is the Yes/OK of a confirmation.</summary>
        public static Func<string, bool> Handler { get; set; }

        public void Format(string message) => mPending = message;

        public void ReportException() => ReportException(mPending);

        public void ReportException(string message) => Show(message, MessageBoxButtons.OK, MessageBoxIcon.Error);

        public void ReportWarning(string message) => Show(message, MessageBoxButtons.OK, MessageBoxIcon.Warning);

        public void ConfirmOK(string message) => Show(message, MessageBoxButtons.OK, MessageBoxIcon.Information);

        public bool ConfirmYesNo(string message) => Show(message, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

        static bool Show(string message, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Console.WriteLine(message);
            if (Handler != null)
            {
                return Handler(message);
            }
            DialogResult result = MessageBox.Show(message, System.Windows.Forms.Application.ProductName, buttons, icon);
            return result == DialogResult.OK || result == DialogResult.Yes;
        }
    }

    public static class SharedStrings
    {
        public static string Refresh => "Refresh";
        public static string DialogCreate => "Create...";
        public static string Edit => "Edit...";
        public static string DialogOK => "OK";
        public static string DialogCancel => "Cancel";
        public static string ValueRequired => "{0} must not be empty.";
    }

    public static class DpiScaleHelper
    {
        public static int GetScaledIntX(int value) => value;
        public static int GetScaledIntY(int value) => value;
    }
}
