using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.LiveHelpFlareIntegrationKit
{
    /// <summary>
    /// Login provider for a Pulse server; the credentials are kept in the password safe per
    /// server URL.
    /// </summary>
    public class LiveHelpLoginProvider : LoginProvider
    {
        public const string SafeRegistryFolder = "LiveHelpServer";

        private readonly IUrl mUrl;

        public LiveHelpLoginProvider(IUrl url)
        {
            mUrl = url;
        }

        public void GetCredentials(out string username, out string password)
        {
            PasswordSafe safe = new PasswordSafe(SafeRegistryFolder, null);
            safe.GetCredential(mUrl.ToString(), out username, out password);
            User = username;
            Password = password;
        }
    }
}
