// Stand-ins for the LiveHelp key kits: topic ids, the key exception, the licence-key check (it
// refuses every key) and the Pulse constants.
using System;
using System.Text;

namespace TELTATRO.LiveHelpKeyKit
{
    public class LiveHelpTopicEncryptedId
    {
        public LiveHelpTopicEncryptedId(string key, string version, string path, object options)
        {
            Encoded = Convert.ToBase64String(Encoding.UTF8.GetBytes(key + "\n" + version + "\n" + path)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        public string Encoded { get; }
    }

    public class LiveHelpKeyException : Exception
    {
        public LiveHelpKeyException(string message, int code) : base(message)
        {
            Code = code;
        }

        public int Code { get; }
    }
}

namespace TELTATRO.LiveHelpKeyGeneratorKit
{
    /// <summary>Licence-key check stand-in: no key is valid here.</summary>
    public class LiveHelpLicenseController
    {
        public LiveHelpLicenseController(string hostname, bool unused)
        {
        }

        public bool VerifyUserKey(string key) => false;
    }
}

namespace TELTATRO.LiveHelpCommonKit
{
    public static class PulseCommon
    {
        /// <summary>First server version whose communities carry a published URL.</summary>
        public const int smCommunityUrlVersion = 6;
    }
}
