// Stand-in for AppKit's LoginDialog and its provider base: asks for a user and password and hands
// them to the provider on OK.
using System.Drawing;
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    public class LoginProvider
    {
        public string User { get; set; }
        public string Password { get; set; }
    }

    public class LoginDialog : Dialog
    {
        readonly TextBox mUser = new TextBox { Name = "mUser", Bounds = new Rectangle(90, 12, 200, 20) };
        readonly TextBox mPassword = new TextBox { Name = "mPassword", Bounds = new Rectangle(90, 40, 200, 20), UseSystemPasswordChar = true };

        public LoginDialog()
        {
            Text = "Log In";
            ClientSize = new Size(302, 104);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Button ok = new Button { Name = "mOK", Text = SharedStrings.DialogOK, DialogResult = DialogResult.OK, Bounds = new Rectangle(134, 70, 75, 25) };
            Button cancel = new Button { Text = SharedStrings.DialogCancel, DialogResult = DialogResult.Cancel, Bounds = new Rectangle(215, 70, 75, 25) };
            Controls.AddRange(new Control[] { new Label { Text = "User:", Bounds = new Rectangle(12, 15, 75, 20) }, mUser,
                new Label { Text = "Password:", Bounds = new Rectangle(12, 43, 75, 20) }, mPassword, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public LoginProvider LoginProvider { get; set; }
        public bool RequireDomain { get; set; }
        public bool PersistCredentials { get; set; }
        public string RegistryFolder { get; set; }

        protected override void OnDialogInit(System.EventArgs e)
        {
            base.OnDialogInit(e);
            mUser.Text = LoginProvider?.User ?? string.Empty;
        }

        protected override void OnValidateInput(System.ComponentModel.CancelEventArgs e)
        {
            base.OnValidateInput(e);
            if (!e.Cancel && !ValidateNonEmpty(mUser, "User"))
            {
                e.Cancel = true;
            }
        }

        protected override void OnAcceptInput(System.EventArgs e)
        {
            base.OnAcceptInput(e);
            LoginProvider.User = mUser.Text;
            LoginProvider.Password = mPassword.Text;
        }
    }
}
